/*
 * Supplies a fixed relation tree to the graph window's designer, so the diagram can be laid out
 * without a hierarchy provider or any search. The tree has one Root node and one Shortcut child
 * under it that carries one visible extra field. Under that child sits one node for each further
 * relation type: Hash, RelHash, LinkedTo, LinkedFrom and OldLinkedTo. The Hash node holds one more
 * Shortcut. Every node switches off its previous-link marker, and the upper nodes also switch off
 * their next-link marker.
 */
using System;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Forms.Controls.Related.Graph
{
    public class RelationGraphDesignViewModel : RelationGraphViewModel
    {
        /// <summary>
        /// The implicit base call reaches the empty parameterless constructor of
        /// RelationGraphViewModel. The window, the providers and the factory therefore stay null
        /// here, and only Documents holds meaningful data.
        /// </summary>
        [Obsolete("Design data ctor", true)]
        public RelationGraphDesignViewModel()
        {
            // Assigning through the Documents setter raises the change notification, so a designer
            // bound to Documents picks up the whole tree.
            Documents = new ()
            {
                new HierarchyDocumentVisualWithChildren(
                    "Root Shortcut",
                    new ItemURI("nornenia-item://hierarchy=51@path=78$-4369\\,82$-8918\\,83$-8920@eidLink=0_51_78:-4369_82:-8918_83:-8919_0000000000100720190809100646111220001"),
                    RelationType.Root)
                {
                    // The root and its Shortcut child hide both link markers, and their Breadcrumb
                    // values give sample trail text for the first two levels.
                    ShowPreviousLinks = false,
                    ShowNextLinks = false,
                    Breadcrumb = "a/b",
                    Children = new ()
                    {
                        new HierarchyDocumentVisualWithChildren(
                            "Original Root",
                            null,
                            RelationType.Shortcut)
                        {
                            // This single extra field exercises the extra-field list inside a
                            // node. Its Value is non-null so that the field stays visible.
                            ShowPreviousLinks = false,
                            ShowNextLinks = false,
                            Breadcrumb = "a/b/1",
                            ExtraFields =
                            [
                                new cyroRel.Forms.Controls.FullTextResult.SearchResultItemExtraFieldViewModel
                                {
                                    Caption = "Text 2",
                                    FormattedValue = "Value 002",
                                    Value = "any not null value or IsVisible gets false",
                                    Visible = true,
                                },
                            ],
                            Children = new ()
                            {
                                new HierarchyDocumentVisualWithChildren(
                                    "Hash Child",
                                    new ItemURI("nornenia-item://hierarchy=51@path=78$-4369\\,82$-8918\\,83$-8919@eid=0000000000100720190809100646111220001"),
                                    RelationType.Hash)
                                {
                                    // The Shortcut grandchild gives the designer a third level.
                                    // The four sibling nodes after the Hash node disable only
                                    // their previous-link marker.
                                    ShowPreviousLinks = false,
                                    ShowNextLinks = false,
                                    Children = new()
                                    {
                                        new HierarchyDocumentVisualWithChildren(
                                            "Shortcut2",
                                            new ItemURI("nornenia-item://hierarchy=51@path=78$-4369\\,82$-8918\\,83$-8920@eidLink=0_51_78:-4369_82:-8918_83:-8919_0000000000100720190809100646111220001"),
                                            RelationType.Shortcut)
                                        {
                                            ShowPreviousLinks = false,
                                            ShowNextLinks = false,
                                        },
                                    }
                                }, // Hash Child
                                new HierarchyDocumentVisualWithChildren(
                                    "RelHash Child",
                                    null,
                                    RelationType.RelHash)
                                {
                                    ShowPreviousLinks = false,
                                },
                                new HierarchyDocumentVisualWithChildren(
                                    "LinkedTo Child",
                                    null,
                                    RelationType.LinkedTo)
                                {
                                    ShowPreviousLinks = false,
                                },
                                new HierarchyDocumentVisualWithChildren(
                                    "LinkedFrom Child",
                                    null,
                                    RelationType.LinkedFrom)
                                {
                                    ShowPreviousLinks = false,
                                },
                                new HierarchyDocumentVisualWithChildren(
                                    "OldLinkedTo Child",
                                    null,
                                    RelationType.OldLinkedTo)
                                {
                                    ShowPreviousLinks = false,
                                },
                            }
                        }, // Original Root
                    }
                }, // Root Shortcut
            };
        }
    }
}
