using cyroRel.Web.Domain.DTO;
using cyroRel.Web.EnterpriseServices.Extensions;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using ValueType = Nornenia.Unify.Common.Search.ValueType;

namespace cyroRel.Web.Server.Tests;

/// <summary>DtoExtensions converts the web DTO enums and the 048 enums by number: a name on both sides must meet
/// its namesake, a name on one side only must not land on another member (except the mappings named here).</summary>
public class DtoEnumCastTests
{
    private static void Check<TDto, TCommon>(Func<TDto, TCommon> fromDto, Func<TCommon, TDto> toDto, params string[] mappedOnPurpose)
        where TDto : struct, Enum where TCommon : struct, Enum
    {
        foreach (var name in fromDto == null ? Array.Empty<string>() : Enum.GetNames<TDto>())
        {
            var converted = fromDto(Enum.Parse<TDto>(name));
            if (Enum.IsDefined(typeof(TCommon), name))
                Assert.Equal(Enum.Parse<TCommon>(name), converted);
            else if (!mappedOnPurpose.Contains(name))
                Assert.False(Enum.IsDefined(converted), $"{typeof(TDto).Name}.{name} casts to {typeof(TCommon).Name}.{converted}");
        }
        foreach (var name in toDto == null ? Array.Empty<string>() : Enum.GetNames<TCommon>())
        {
            var converted = toDto(Enum.Parse<TCommon>(name));
            if (Enum.IsDefined(typeof(TDto), name))
                Assert.Equal(Enum.Parse<TDto>(name), converted);
            else if (!mappedOnPurpose.Contains(name))
                Assert.False(Enum.IsDefined(converted), $"{typeof(TCommon).Name}.{name} casts to {typeof(TDto).Name}.{converted}");
        }
    }

    [Fact]
    public void EveryDtoEnumMemberConvertsToItsNamesake()
    {
        Check<SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO, SearchFormFieldDisplayTypeEnum>(d => d.FromDto(), c => c.ToDto());
        // FromDto maps the DTO-only types to the backend type of their kind (FileSizeInKb to Numeric, Text and RegEx to String, …)
        Check<SearchValueTypeDTO, ValueType>(d => d.FromDto(), c => c.ToDto(), "FileSizeInKb", "Text", "RegEx", "Long", "GeoDistance", "GeoPolygon", "None", "NotSet");
        Check<ItemLinkTypeDTO, ItemLinkType>(null, c => c.ToDto());
        Check<ElementTypeDTO, ElementType>(d => d.FromDto(), c => c.ToDto());
        Check<HierarchySiteTypeDTO, HierarchySiteType>(null, c => c.ToDto(), "VirtualSite", "ComputerData");
        Check<SearchScopeDTO, SearchScope>(d => d.FromDto(), null);
        Check<SearchRequestDTO.SearchNodeTypeDTO, SearchNodeType>(d => d.FromDto(), null);
        Check<SearchFilterDTO.SearchFormFieldNodeTypeDTO, SearchFormFieldNodeType>(d => d.FromDto(), c => c.ToDto());
    }
}
