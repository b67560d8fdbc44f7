/*
 * Contract for an auto-ID generator that is set up through one of two Initialize overloads, either
 * from an AutoIdSource or from another generator. HasValue, HierarchyElement, NumberExtraField and
 * Source expose its state.
 */
using Nornenia.Unify.Common;
using System.Threading.Tasks;
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.Common.DocTemplates
{
    public interface IAutoIdGenerator
    {
        bool HasValue { get; }
        [MemberNotNullWhen(returnValue: true, nameof(HasValue))]
        HierarchyElement? HierarchyElement { [MemberNotNullWhen(returnValue: true, nameof(HasValue))] get; }
        [MemberNotNullWhen(returnValue: true, nameof(HasValue))]
        NumberExtraField? NumberExtraField { [MemberNotNullWhen(returnValue: true, nameof(HasValue))] get; }
        AutoIdSource Source { get; }

        Task Initialize(AutoIdSource source);
        Task Initialize(IAutoIdGenerator source);
    }
}
