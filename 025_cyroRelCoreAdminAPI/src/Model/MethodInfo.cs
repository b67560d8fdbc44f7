#pragma warning disable CS1591

using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text;
using cyroRel.Core.AdminAPI.Client;
using cyroRel.Core.AdminAPI.Model;
using Newtonsoft.Json;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// MethodInfo
    /// </summary>
    [DataContract(Name = "MethodInfo")]
    public class MethodInfo : IEquatable<MethodInfo>, IValidatableObject
    {

        /// <summary>
        /// Gets or Sets MemberType
        /// </summary>
        [DataMember(Name = "memberType", EmitDefaultValue = false)]
        public MemberTypes? MemberType { get; set; }

        /// <summary>
        /// Gets or Sets Attributes
        /// </summary>
        [DataMember(Name = "attributes", EmitDefaultValue = false)]
        public MethodAttributes? Attributes { get; set; }

        /// <summary>
        /// Gets or Sets MethodImplementationFlags
        /// </summary>
        [DataMember(Name = "methodImplementationFlags", EmitDefaultValue = false)]
        public MethodImplAttributes? MethodImplementationFlags { get; set; }

        /// <summary>
        /// Gets or Sets CallingConvention
        /// </summary>
        [DataMember(Name = "callingConvention", EmitDefaultValue = false)]
        public CallingConventions? CallingConvention { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MethodInfo" /> class.
        /// </summary>
        /// <param name="memberType">memberType.</param>
        /// <param name="returnParameter">returnParameter.</param>
        /// <param name="returnTypeCustomAttributes">returnTypeCustomAttributes.</param>
        /// <param name="attributes">attributes.</param>
        /// <param name="methodImplementationFlags">methodImplementationFlags.</param>
        /// <param name="callingConvention">callingConvention.</param>
        /// <param name="methodHandle">methodHandle.</param>
        /// <param name="module">module.</param>
        public MethodInfo(MemberTypes? memberType = default, ParameterInfo returnParameter = default, Object returnTypeCustomAttributes = default, MethodAttributes? attributes = default, MethodImplAttributes? methodImplementationFlags = default, CallingConventions? callingConvention = default, RuntimeMethodHandle methodHandle = default, Module module = default)
        {
            // Every parameter is optional, so the type can be built with no arguments. Each member
            // then keeps its default: null for the nullable members and the default struct for
            // MethodHandle. The read-only members below are not settable here and start at their
            // defaults.
            MemberType = memberType;
            ReturnParameter = returnParameter;
            ReturnTypeCustomAttributes = returnTypeCustomAttributes;
            Attributes = attributes;
            MethodImplementationFlags = methodImplementationFlags;
            CallingConvention = callingConvention;
            MethodHandle = methodHandle;
            Module = module;
        }

        /// <summary>
        /// Gets or Sets ReturnParameter
        /// </summary>
        [DataMember(Name = "returnParameter", EmitDefaultValue = false)]
        public ParameterInfo? ReturnParameter { get; set; }

        /// <summary>
        /// Gets ReturnType
        /// </summary>
        [DataMember(Name = "returnType", EmitDefaultValue = true)]
        public string ReturnType { get; private set; }

        /// <summary>
        /// Returns false as ReturnType should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeReturnType()
        {
            // Newtonsoft.Json calls ShouldSerialize{Name} before writing a member. Returning false
            // keeps this value out of ToJson output even though it carries a DataMember attribute.
            // The same pattern repeats for every read-only member below.
            return false;
        }

        /// <summary>
        /// Gets or Sets ReturnTypeCustomAttributes
        /// </summary>
        [DataMember(Name = "returnTypeCustomAttributes", EmitDefaultValue = false)]
        public Object? ReturnTypeCustomAttributes { get; set; }

        /// <summary>
        /// Gets IsAbstract
        /// </summary>
        [DataMember(Name = "isAbstract", EmitDefaultValue = true)]
        public bool IsAbstract { get; private set; }

        /// <summary>
        /// Returns false as IsAbstract should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeIsAbstract()
        {
            // Nothing in this class assigns the private setter, so the value stays false unless a
            // deserializer fills it. It is never written back out.
            return false;
        }

        /// <summary>
        /// Gets IsConstructor
        /// </summary>
        [DataMember(Name = "isConstructor", EmitDefaultValue = true)]
        public bool IsConstructor { get; private set; }

        /// <summary>
        /// Returns false as IsConstructor should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeIsConstructor()
        {
            return false;
        }

        /// <summary>
        /// Gets IsFinal
        /// </summary>
        [DataMember(Name = "isFinal", EmitDefaultValue = true)]
        public bool IsFinal { get; private set; }

        /// <summary>
        /// Returns false as IsFinal should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeIsFinal()
        {
            return false;
        }

        /// <summary>
        /// Gets IsHideBySig
        /// </summary>
        [DataMember(Name = "isHideBySig", EmitDefaultValue = true)]
        public bool IsHideBySig { get; private set; }

        /// <summary>
        /// Returns false as IsHideBySig should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeIsHideBySig()
        {
            return false;
        }

        /// <summary>
        /// Gets IsSpecialName
        /// </summary>
        [DataMember(Name = "isSpecialName", EmitDefaultValue = true)]
        public bool IsSpecialName { get; private set; }

        /// <summary>
        /// Returns false as IsSpecialName should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeIsSpecialName()
        {
            return false;
        }

        /// <summary>
        /// Gets IsStatic
        /// </summary>
        [DataMember(Name = "isStatic", EmitDefaultValue = true)]
        public bool IsStatic { get; private set; }

        /// <summary>
        /// Returns false as IsStatic should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeIsStatic()
        {
            return false;
        }

        /// <summary>
        /// Gets IsVirtual
        /// </summary>
        [DataMember(Name = "isVirtual", EmitDefaultValue = true)]
        public bool IsVirtual { get; private set; }

        /// <summary>
        /// Returns false as IsVirtual should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeIsVirtual()
        {
            return false;
        }

        /// <summary>
        /// Gets IsAssembly
        /// </summary>
        [DataMember(Name = "isAssembly", EmitDefaultValue = true)]
        public bool IsAssembly { get; private set; }

        /// <summary>
        /// Returns false as IsAssembly should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeIsAssembly()
        {
            return false;
        }

        /// <summary>
        /// Gets IsFamily
        /// </summary>
        [DataMember(Name = "isFamily", EmitDefaultValue = true)]
        public bool IsFamily { get; private set; }

        /// <summary>
        /// Returns false as IsFamily should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeIsFamily()
        {
            return false;
        }

        /// <summary>
        /// Gets IsFamilyAndAssembly
        /// </summary>
        [DataMember(Name = "isFamilyAndAssembly", EmitDefaultValue = true)]
        public bool IsFamilyAndAssembly { get; private set; }

        /// <summary>
        /// Returns false as IsFamilyAndAssembly should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeIsFamilyAndAssembly()
        {
            return false;
        }

        /// <summary>
        /// Gets IsFamilyOrAssembly
        /// </summary>
        [DataMember(Name = "isFamilyOrAssembly", EmitDefaultValue = true)]
        public bool IsFamilyOrAssembly { get; private set; }

        /// <summary>
        /// Returns false as IsFamilyOrAssembly should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeIsFamilyOrAssembly()
        {
            return false;
        }

        /// <summary>
        /// Gets IsPrivate
        /// </summary>
        [DataMember(Name = "isPrivate", EmitDefaultValue = true)]
        public bool IsPrivate { get; private set; }

        /// <summary>
        /// Returns false as IsPrivate should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeIsPrivate()
        {
            return false;
        }

        /// <summary>
        /// Gets IsPublic
        /// </summary>
        [DataMember(Name = "isPublic", EmitDefaultValue = true)]
        public bool IsPublic { get; private set; }

        /// <summary>
        /// Returns false as IsPublic should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeIsPublic()
        {
            return false;
        }

        /// <summary>
        /// Gets IsConstructedGenericMethod
        /// </summary>
        [DataMember(Name = "isConstructedGenericMethod", EmitDefaultValue = true)]
        public bool IsConstructedGenericMethod { get; private set; }

        /// <summary>
        /// Returns false as IsConstructedGenericMethod should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeIsConstructedGenericMethod()
        {
            return false;
        }

        /// <summary>
        /// Gets IsGenericMethod
        /// </summary>
        [DataMember(Name = "isGenericMethod", EmitDefaultValue = true)]
        public bool IsGenericMethod { get; private set; }

        /// <summary>
        /// Returns false as IsGenericMethod should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeIsGenericMethod()
        {
            return false;
        }

        /// <summary>
        /// Gets IsGenericMethodDefinition
        /// </summary>
        [DataMember(Name = "isGenericMethodDefinition", EmitDefaultValue = true)]
        public bool IsGenericMethodDefinition { get; private set; }

        /// <summary>
        /// Returns false as IsGenericMethodDefinition should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeIsGenericMethodDefinition()
        {
            return false;
        }

        /// <summary>
        /// Gets ContainsGenericParameters
        /// </summary>
        [DataMember(Name = "containsGenericParameters", EmitDefaultValue = true)]
        public bool ContainsGenericParameters { get; private set; }

        /// <summary>
        /// Returns false as ContainsGenericParameters should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeContainsGenericParameters()
        {
            // The members with a ShouldSerialize method returning false are omitted from ToJson,
            // but they are still printed by ToString and still compared in Equals.
            return false;
        }

        /// <summary>
        /// Gets or Sets MethodHandle
        /// </summary>
        [DataMember(Name = "methodHandle", EmitDefaultValue = false)]
        public RuntimeMethodHandle MethodHandle { get; set; }

        /// <summary>
        /// Gets IsSecurityCritical
        /// </summary>
        [DataMember(Name = "isSecurityCritical", EmitDefaultValue = true)]
        public bool IsSecurityCritical { get; private set; }

        /// <summary>
        /// Returns false as IsSecurityCritical should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeIsSecurityCritical()
        {
            return false;
        }

        /// <summary>
        /// Gets IsSecuritySafeCritical
        /// </summary>
        [DataMember(Name = "isSecuritySafeCritical", EmitDefaultValue = true)]
        public bool IsSecuritySafeCritical { get; private set; }

        /// <summary>
        /// Returns false as IsSecuritySafeCritical should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeIsSecuritySafeCritical()
        {
            return false;
        }

        /// <summary>
        /// Gets IsSecurityTransparent
        /// </summary>
        [DataMember(Name = "isSecurityTransparent", EmitDefaultValue = true)]
        public bool IsSecurityTransparent { get; private set; }

        /// <summary>
        /// Returns false as IsSecurityTransparent should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeIsSecurityTransparent()
        {
            return false;
        }

        /// <summary>
        /// Gets Name
        /// </summary>
        [DataMember(Name = "name", EmitDefaultValue = true)]
        public string Name { get; private set; }

        /// <summary>
        /// Returns false as Name should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeName()
        {
            return false;
        }

        /// <summary>
        /// Gets DeclaringType
        /// </summary>
        [DataMember(Name = "declaringType", EmitDefaultValue = true)]
        public string DeclaringType { get; private set; }

        /// <summary>
        /// Returns false as DeclaringType should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeDeclaringType()
        {
            return false;
        }

        /// <summary>
        /// Gets ReflectedType
        /// </summary>
        [DataMember(Name = "reflectedType", EmitDefaultValue = true)]
        public string ReflectedType { get; private set; }

        /// <summary>
        /// Returns false as ReflectedType should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeReflectedType()
        {
            return false;
        }

        /// <summary>
        /// Gets or Sets Module
        /// </summary>
        [DataMember(Name = "module", EmitDefaultValue = false)]
        public Module? Module { get; set; }

        /// <summary>
        /// Gets CustomAttributes
        /// </summary>
        [DataMember(Name = "customAttributes", EmitDefaultValue = true)]
        public List<CustomAttributeData>? CustomAttributes { get; private set; }

        /// <summary>
        /// Returns false as CustomAttributes should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeCustomAttributes()
        {
            return false;
        }

        /// <summary>
        /// Gets IsCollectible
        /// </summary>
        [DataMember(Name = "isCollectible", EmitDefaultValue = true)]
        public bool IsCollectible { get; private set; }

        /// <summary>
        /// Returns false as IsCollectible should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeIsCollectible()
        {
            return false;
        }

        /// <summary>
        /// Gets MetadataToken
        /// </summary>
        [DataMember(Name = "metadataToken", EmitDefaultValue = false)]
        public int MetadataToken { get; private set; }

        /// <summary>
        /// Returns false as MetadataToken should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeMetadataToken()
        {
            // MetadataToken has EmitDefaultValue = false, but this method omits it from output
            // whatever its value, so a token of 0 and a nonzero token serialize the same way.
            return false;
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Each line is "  Name: value" followed by "\n". StringBuilder.Append(object) writes
            // nothing for null, so a null member shows as the label with an empty value. For
            // example, a null Name gives "  Name: ". Append(object) uses the member's own
            // ToString, so the List member prints whatever List.ToString returns, not its
            // elements.
            var sb = new StringBuilder();
            sb.Append("class MethodInfo {\n");
            sb.Append("  MemberType: ").Append(MemberType).Append("\n");
            sb.Append("  ReturnParameter: ").Append(ReturnParameter).Append("\n");
            sb.Append("  ReturnType: ").Append(ReturnType).Append("\n");
            sb.Append("  ReturnTypeCustomAttributes: ").Append(ReturnTypeCustomAttributes).Append("\n");
            sb.Append("  Attributes: ").Append(Attributes).Append("\n");
            sb.Append("  MethodImplementationFlags: ").Append(MethodImplementationFlags).Append("\n");
            sb.Append("  CallingConvention: ").Append(CallingConvention).Append("\n");
            sb.Append("  IsAbstract: ").Append(IsAbstract).Append("\n");
            sb.Append("  IsConstructor: ").Append(IsConstructor).Append("\n");
            sb.Append("  IsFinal: ").Append(IsFinal).Append("\n");
            sb.Append("  IsHideBySig: ").Append(IsHideBySig).Append("\n");
            sb.Append("  IsSpecialName: ").Append(IsSpecialName).Append("\n");
            sb.Append("  IsStatic: ").Append(IsStatic).Append("\n");
            sb.Append("  IsVirtual: ").Append(IsVirtual).Append("\n");
            sb.Append("  IsAssembly: ").Append(IsAssembly).Append("\n");
            sb.Append("  IsFamily: ").Append(IsFamily).Append("\n");
            sb.Append("  IsFamilyAndAssembly: ").Append(IsFamilyAndAssembly).Append("\n");
            sb.Append("  IsFamilyOrAssembly: ").Append(IsFamilyOrAssembly).Append("\n");
            sb.Append("  IsPrivate: ").Append(IsPrivate).Append("\n");
            sb.Append("  IsPublic: ").Append(IsPublic).Append("\n");
            sb.Append("  IsConstructedGenericMethod: ").Append(IsConstructedGenericMethod).Append("\n");
            sb.Append("  IsGenericMethod: ").Append(IsGenericMethod).Append("\n");
            sb.Append("  IsGenericMethodDefinition: ").Append(IsGenericMethodDefinition).Append("\n");
            sb.Append("  ContainsGenericParameters: ").Append(ContainsGenericParameters).Append("\n");
            sb.Append("  MethodHandle: ").Append(MethodHandle).Append("\n");
            sb.Append("  IsSecurityCritical: ").Append(IsSecurityCritical).Append("\n");
            sb.Append("  IsSecuritySafeCritical: ").Append(IsSecuritySafeCritical).Append("\n");
            sb.Append("  IsSecurityTransparent: ").Append(IsSecurityTransparent).Append("\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  DeclaringType: ").Append(DeclaringType).Append("\n");
            sb.Append("  ReflectedType: ").Append(ReflectedType).Append("\n");
            sb.Append("  Module: ").Append(Module).Append("\n");
            sb.Append("  CustomAttributes: ").Append(CustomAttributes).Append("\n");
            sb.Append("  IsCollectible: ").Append(IsCollectible).Append("\n");
            sb.Append("  MetadataToken: ").Append(MetadataToken).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // The output is indented JSON. Members returning false from ShouldSerialize are left
            // out, and members marked EmitDefaultValue = false are left out while they hold their
            // default value.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // The `as` cast turns any object that is not a MethodInfo into null, so the typed
            // overload returns false for it.
            return this.Equals(input as MethodInfo);
        }

        /// <summary>
        /// Returns true if MethodInfo instances are equal
        /// </summary>
        /// <param name="input">Instance of MethodInfo to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(MethodInfo input)
        {
            // A null argument, or an object of another type converted to null by the cast in
            // Equals(object), is never equal to this instance.
            if (input == null)
                return false;

            // Each pair of members must match for instances to be equal. For the nullable enum
            // members, == already covers the case where both are null, and Nullable.Equals returns
            // false without throwing when only one side is null. The read-only flags take part
            // too, so two instances read from different payloads can differ on values this class
            // never assigns.
            return 
                (
                    this.MemberType == input.MemberType ||
                    (this.MemberType.Equals(input.MemberType))
                ) && 
                (
                    this.ReturnParameter == input.ReturnParameter ||
                    (this.ReturnParameter != null &&
                    this.ReturnParameter.Equals(input.ReturnParameter))
                ) && 
                (
                    this.ReturnType == input.ReturnType ||
                    (this.ReturnType != null &&
                    this.ReturnType.Equals(input.ReturnType))
                ) && 
                (
                    this.ReturnTypeCustomAttributes == input.ReturnTypeCustomAttributes ||
                    (this.ReturnTypeCustomAttributes != null &&
                    this.ReturnTypeCustomAttributes.Equals(input.ReturnTypeCustomAttributes))
                ) && 
                (
                    this.Attributes == input.Attributes ||
                    (this.Attributes.Equals(input.Attributes))
                ) && 
                (
                    this.MethodImplementationFlags == input.MethodImplementationFlags ||
                    (this.MethodImplementationFlags.Equals(input.MethodImplementationFlags))
                ) && 
                (
                    this.CallingConvention == input.CallingConvention ||
                    (this.CallingConvention.Equals(input.CallingConvention))
                ) && 
                (
                    this.IsAbstract == input.IsAbstract ||
                    (this.IsAbstract.Equals(input.IsAbstract))
                ) && 
                (
                    this.IsConstructor == input.IsConstructor ||
                    (this.IsConstructor.Equals(input.IsConstructor))
                ) && 
                (
                    this.IsFinal == input.IsFinal ||
                    (this.IsFinal.Equals(input.IsFinal))
                ) && 
                (
                    this.IsHideBySig == input.IsHideBySig ||
                    (this.IsHideBySig.Equals(input.IsHideBySig))
                ) && 
                (
                    this.IsSpecialName == input.IsSpecialName ||
                    (this.IsSpecialName.Equals(input.IsSpecialName))
                ) && 
                (
                    this.IsStatic == input.IsStatic ||
                    (this.IsStatic.Equals(input.IsStatic))
                ) && 
                (
                    this.IsVirtual == input.IsVirtual ||
                    (this.IsVirtual.Equals(input.IsVirtual))
                ) && 
                (
                    this.IsAssembly == input.IsAssembly ||
                    (this.IsAssembly.Equals(input.IsAssembly))
                ) && 
                (
                    this.IsFamily == input.IsFamily ||
                    (this.IsFamily.Equals(input.IsFamily))
                ) && 
                (
                    this.IsFamilyAndAssembly == input.IsFamilyAndAssembly ||
                    (this.IsFamilyAndAssembly.Equals(input.IsFamilyAndAssembly))
                ) && 
                (
                    this.IsFamilyOrAssembly == input.IsFamilyOrAssembly ||
                    (this.IsFamilyOrAssembly.Equals(input.IsFamilyOrAssembly))
                ) && 
                (
                    this.IsPrivate == input.IsPrivate ||
                    (this.IsPrivate.Equals(input.IsPrivate))
                ) && 
                (
                    this.IsPublic == input.IsPublic ||
                    (this.IsPublic.Equals(input.IsPublic))
                ) && 
                (
                    this.IsConstructedGenericMethod == input.IsConstructedGenericMethod ||
                    (this.IsConstructedGenericMethod.Equals(input.IsConstructedGenericMethod))
                ) && 
                (
                    this.IsGenericMethod == input.IsGenericMethod ||
                    (this.IsGenericMethod.Equals(input.IsGenericMethod))
                ) && 
                (
                    this.IsGenericMethodDefinition == input.IsGenericMethodDefinition ||
                    (this.IsGenericMethodDefinition.Equals(input.IsGenericMethodDefinition))
                ) && 
                (
                    this.ContainsGenericParameters == input.ContainsGenericParameters ||
                    (this.ContainsGenericParameters.Equals(input.ContainsGenericParameters))
                ) && 
                (
                    this.MethodHandle == input.MethodHandle ||
                    (this.MethodHandle != null &&
                    this.MethodHandle.Equals(input.MethodHandle))
                ) && 
                (
                    this.IsSecurityCritical == input.IsSecurityCritical ||
                    (this.IsSecurityCritical.Equals(input.IsSecurityCritical))
                ) && 
                (
                    this.IsSecuritySafeCritical == input.IsSecuritySafeCritical ||
                    (this.IsSecuritySafeCritical.Equals(input.IsSecuritySafeCritical))
                ) && 
                (
                    this.IsSecurityTransparent == input.IsSecurityTransparent ||
                    (this.IsSecurityTransparent.Equals(input.IsSecurityTransparent))
                ) && 
                (
                    this.Name == input.Name ||
                    (this.Name != null &&
                    this.Name.Equals(input.Name))
                ) && 
                (
                    this.DeclaringType == input.DeclaringType ||
                    (this.DeclaringType != null &&
                    this.DeclaringType.Equals(input.DeclaringType))
                ) && 
                (
                    this.ReflectedType == input.ReflectedType ||
                    (this.ReflectedType != null &&
                    this.ReflectedType.Equals(input.ReflectedType))
                ) && 
                (
                    this.Module == input.Module ||
                    (this.Module != null &&
                    this.Module.Equals(input.Module))
                ) && 
                (
                    this.CustomAttributes == input.CustomAttributes ||
                    this.CustomAttributes != null &&
                    input.CustomAttributes != null &&
                    this.CustomAttributes.SequenceEqual(input.CustomAttributes)
                ) && 
                (
                    this.IsCollectible == input.IsCollectible ||
                    (this.IsCollectible.Equals(input.IsCollectible))
                ) && 
                (
                    this.MetadataToken == input.MetadataToken ||
                    (this.MetadataToken.Equals(input.MetadataToken))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Wrapping on overflow is intended. The running value is multiplied by 59 for each
            // member, so after a few members it passes int.MaxValue and wraps instead of throwing.
            unchecked // Overflow is fine, just wrap
            {
                // Seed 41, then hashCode = hashCode * 59 + memberHash for each member in order.
                // Reordering the members changes every hash value. For example, with MemberType
                // null (its hash is 0), the first step gives 41 * 59 + 0 = 2419.
                int hashCode = 41;
                // A null Nullable<T> returns 0 from GetHashCode, so a null enum member still takes
                // one multiply step.
                hashCode = (hashCode * 59) + this.MemberType.GetHashCode();
                // A null reference member is skipped rather than mixed in as 0, so the member does
                // not advance the multiplier. Two instances that differ only in which reference
                // member is null can therefore get the same hash, and Equals still tells them
                // apart.
                if (this.ReturnParameter != null)
                    hashCode = (hashCode * 59) + this.ReturnParameter.GetHashCode();
                if (this.ReturnType != null)
                    hashCode = (hashCode * 59) + this.ReturnType.GetHashCode();
                if (this.ReturnTypeCustomAttributes != null)
                    hashCode = (hashCode * 59) + this.ReturnTypeCustomAttributes.GetHashCode();
                hashCode = (hashCode * 59) + this.Attributes.GetHashCode();
                hashCode = (hashCode * 59) + this.MethodImplementationFlags.GetHashCode();
                hashCode = (hashCode * 59) + this.CallingConvention.GetHashCode();
                hashCode = (hashCode * 59) + this.IsAbstract.GetHashCode();
                hashCode = (hashCode * 59) + this.IsConstructor.GetHashCode();
                hashCode = (hashCode * 59) + this.IsFinal.GetHashCode();
                hashCode = (hashCode * 59) + this.IsHideBySig.GetHashCode();
                hashCode = (hashCode * 59) + this.IsSpecialName.GetHashCode();
                hashCode = (hashCode * 59) + this.IsStatic.GetHashCode();
                hashCode = (hashCode * 59) + this.IsVirtual.GetHashCode();
                hashCode = (hashCode * 59) + this.IsAssembly.GetHashCode();
                hashCode = (hashCode * 59) + this.IsFamily.GetHashCode();
                hashCode = (hashCode * 59) + this.IsFamilyAndAssembly.GetHashCode();
                hashCode = (hashCode * 59) + this.IsFamilyOrAssembly.GetHashCode();
                hashCode = (hashCode * 59) + this.IsPrivate.GetHashCode();
                hashCode = (hashCode * 59) + this.IsPublic.GetHashCode();
                hashCode = (hashCode * 59) + this.IsConstructedGenericMethod.GetHashCode();
                hashCode = (hashCode * 59) + this.IsGenericMethod.GetHashCode();
                hashCode = (hashCode * 59) + this.IsGenericMethodDefinition.GetHashCode();
                hashCode = (hashCode * 59) + this.ContainsGenericParameters.GetHashCode();
                if (this.MethodHandle != null)
                    hashCode = (hashCode * 59) + this.MethodHandle.GetHashCode();
                hashCode = (hashCode * 59) + this.IsSecurityCritical.GetHashCode();
                hashCode = (hashCode * 59) + this.IsSecuritySafeCritical.GetHashCode();
                hashCode = (hashCode * 59) + this.IsSecurityTransparent.GetHashCode();
                if (this.Name != null)
                    hashCode = (hashCode * 59) + this.Name.GetHashCode();
                if (this.DeclaringType != null)
                    hashCode = (hashCode * 59) + this.DeclaringType.GetHashCode();
                if (this.ReflectedType != null)
                    hashCode = (hashCode * 59) + this.ReflectedType.GetHashCode();
                if (this.Module != null)
                    hashCode = (hashCode * 59) + this.Module.GetHashCode();
                if (this.CustomAttributes != null)
                    hashCode = (hashCode * 59) + this.CustomAttributes.GetHashCode();
                hashCode = (hashCode * 59) + this.IsCollectible.GetHashCode();
                hashCode = (hashCode * 59) + this.MetadataToken.GetHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            // No rule is checked, so validation always reports the instance as valid.
            yield break;
        }
    }

}
#pragma warning restore CS1591
