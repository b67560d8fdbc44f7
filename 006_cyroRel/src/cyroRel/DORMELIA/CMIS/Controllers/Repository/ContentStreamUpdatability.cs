namespace cyroRel.DORMELIA.CMIS.Controllers.Repository;

/// <summary>
/// Describes when and how the content stream of a documents may change.
/// </summary>
public enum ContentStreamUpdatability
{
    /// <summary>
    /// Content streams may not be changed. No write service is supported.
    /// </summary>
    none,

    /// <summary>
    /// Set and delete content can be called on documents of any state. This means specifically that
    /// even checked-in documents may be modified in-place. If checked-in documents must not be
    /// modified in-place than use pwconly instead. In the case of non-versionable documents or
    /// checked-out version series setContentStream to a private working copy is allowed.
    /// </summary>
    anytime,

    /// <summary>
    ///  Content streams may only be set on checked-out private working copies of versionable
    /// objects. This means that setContentStream changes in the case of a versionable document
    /// the existing individual version. In the case of a non-versionable document or if a
    /// checked-out version series exists then set content may be called on documents in checked-out
    /// state. To create a new document with set content or to create a new version of an existing
    /// versionable document, it is necessary to first perform a checkOut. This is because
    /// new documents have the VersioningState.checkedout state. This way, checked-in documents
    /// are guaranteed never to be modified in-place. Documents which are not versionable may still
    /// be modified in place just like the anytime case.
    /// </summary>
    pwconly
}
