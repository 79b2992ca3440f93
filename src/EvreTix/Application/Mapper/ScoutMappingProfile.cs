/*
 * Defines the AutoMapper map from ScoutEntity to ScoutResponse, leaving the response's Person
 * member unmapped, and adds the reverse map.
 */
using EvreTix.Application.Responses;
using EvreTix.Core.Entities;

namespace EvreTix.Application.Mapper
{
    public class ScoutMappingProfile:AutoMapper.Profile
    {

        public ScoutMappingProfile()
        {
            CreateMap<ScoutEntity, ScoutResponse>()
                .ForMember<PersonResponse>(x => x.Person,
                fk => fk.Ignore()
                ).ReverseMap();
        }
    }
}
