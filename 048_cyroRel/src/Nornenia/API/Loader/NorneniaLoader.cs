/*
 * Tracks which other components an archive component depends on, and through which of its members,
 * so that a dependency can be dropped. DependentObject is a record that XML and protobuf can
 * serialize. It identifies a component by type full name, ComponentID and InternalID, and names
 * the member that refers to it. DependentObjectList looks up these records by an IComponent using
 * that three-part match. Its static RemoveDependency stores the dependency's ID into the owner's
 * named property or field, then deletes every matching record.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using ProtoBuf;

namespace Nornenia.API.Loader
{
	[Serializable]
	[ProtoContract]
	public class DependentObject
	{
		public DependentObject()
		{
		}

		public DependentObject(string assemblyQualifiedName, string fullName, int id, string componentID, string internalID, string memberName)
		{
			AssemblyQualifiedName = assemblyQualifiedName;
			FullName = fullName;
			ID = id;
			ComponentID = componentID;
			InternalID = internalID;
			MemberName = memberName;
		}

		[XmlAttribute]
		[ProtoMember(1)]
		public string FullName { get; set; }

		[XmlAttribute]
		[ProtoMember(2)]
		public string AssemblyQualifiedName { get; set; }

		[XmlAttribute]
		[ProtoMember(3)]
		public string MemberName { get; set; }

		[XmlAttribute]
		[ProtoMember(4)]
		public int ID { get; set; }

		[XmlAttribute]
		[ProtoMember(5)]
		public string ComponentID { get; set; }

		[XmlAttribute]
		[ProtoMember(6)]
		public string InternalID { get; set; }
	}


	[Serializable]
	[ProtoContract]
	public class DependentObjectList : System.Collections.Generic.List<DependentObject>
	{
		/// <summary>
		/// Matching ignores ID, AssemblyQualifiedName and MemberName. The getter returns the first
		/// match or null. The setter replaces only the first match or appends when none exists, so
		/// any later duplicates stay.
		/// </summary>
		public DependentObject this[IComponent component]
		{
			get
			{
				return this.FirstOrDefault(depObj => IsEqual(component, depObj));
			}
			set
			{
				int index = FindIndex(depObj => IsEqual(component, depObj));
				if (index >= 0)
				{
					base[index] = value;
				}
				else
				{
					Add(value);
				}
			}
		}

		private static bool IsEqual(IComponent component, DependentObject depObj)
		{
			if (component == null && depObj == null)
			{
				return true;
			}
			if (component == null)
			{
				return false;
			}
			if (depObj == null)
			{
				return false;
			}
			return component.GetType().FullName == depObj.FullName && component.ComponentID == depObj.ComponentID && component.InternalID == depObj.InternalID;
		}

		/// <summary>
		/// Uses the same three-key match rather than list equality, so a record with a different ID
		/// or MemberName still counts as contained.
		/// </summary>
		public bool Contains(DependentObject component)
		{
			return this.Any(depObj => IsEqual(component, depObj));
		}

		private static bool IsEqual(DependentObject component, DependentObject depObj)
		{
			if (component == null && depObj == null)
			{
				return true;
			}
			if (component == null)
			{
				return false;
			}
			if (depObj == null)
			{
				return false;
			}
			return component.FullName == depObj.FullName && component.ComponentID == depObj.ComponentID && component.InternalID == depObj.InternalID;
		}

		/// <summary>
		/// Expects component to be non-null. A null MemberName becomes an empty name that finds no
		/// member, so nothing is assigned but the records are still removed. A public property is
		/// tried before a public field.
		/// </summary>
		public static bool RemoveDependency(DependentObjectList dependentObjects, IComponent depComponent, IComponent component)
		{
			var depObj = dependentObjects[depComponent];
			if (depObj != null)
			{
				var type = component.GetType();
				var propertyInfo = type.GetProperty(depObj.MemberName ?? string.Empty);

				object id = null;
				// For a NorneniaArchiveComponent the ID is boxed as short, so the target member must be
				// of type short or SetValue throws.
				if (depComponent is NorneniaArchiveComponent)
				{
					id = (short)depComponent.ID;
				}
				else
				{
					id = depComponent.ID;
				}


				if (propertyInfo != null)
				{
                    propertyInfo.SetValue(component, id, null);
				}
				else
				{
					var fieldInfo = type.GetField(depObj.MemberName ?? string.Empty);
					if (fieldInfo != null)
					{
                        fieldInfo.SetValue(component, id);
					}
				}

				dependentObjects.Remove(depObj);

				// Only the first record's member receives the ID. This loop strips any further
				// records with the same key, so afterwards the indexer yields null for
				// depComponent.
				depObj = dependentObjects[depComponent];
				while (depObj != null)
				{
                    dependentObjects.Remove(depObj);
					depObj = dependentObjects[depComponent];
				}

				return true;
			}

			return false;
		}
	}

	[Serializable]
	[ProtoContract]
	public class NorneniaArchiveComponent : IComponent
	{
		private DependentObjectList dependentObjects;

		public NorneniaArchiveComponent()
		{
		}

		[XmlAttribute]
		[ProtoMember(1)]
		public string ComponentID { get; set; }

		[XmlAttribute]
		[ProtoMember(2)]
		public string InternalID { get; set; }

		[XmlAttribute]
		[ProtoMember(3)]
		public int ID { get; set; }

		[XmlAttribute]
		[ProtoMember(4)]
		public int TenantId { get; set; }

		[XmlAttribute]
		[ProtoMember(5)]
		public string Name { get; set; }

		public bool RemoveDependency(IComponent component)
		{
			// Checks for a record first; on a miss this returns false without calling the static
			// method.
			return DependentObjects[component] != null && DependentObjectList.RemoveDependency(DependentObjects, component, this);
		}

		public DependentObjectList DependentObjects
		{
			get
			{
				// Created on first read. Setting null is allowed, and the next read then replaces
				// it with an empty list.
				if (dependentObjects == null)
				{
					dependentObjects = new DependentObjectList();
				}
				return dependentObjects;
			}
			set
			{
				dependentObjects = value;
			}
		}
	}
}
