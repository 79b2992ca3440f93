/*
 * Builds one AutoMapper instance per entity-to-response pair. Each is created once, when its
 * static class is first used, and shared after that. Most rely on same-name property matching; the
 * location mapper adds one explicit rule and the scout mapper takes its rules from
 * ScoutMappingProfile.
 */
using AutoMapper;
using EvreTix.Application.Responses;
using EvreTix.Core.Entities;

namespace EvreTix.Application.Mapper
{
    public static class PersonMapper
    {
        public static IMapper Mapper { get; } = new MapperConfiguration(cfg => cfg.CreateMap<Person, PersonResponse>()).CreateMapper();
    }

    public static class PlayerMapper
    {
        public static IMapper Mapper { get; } = new MapperConfiguration(cfg => cfg.CreateMap<Player, PlayerResponse>()).CreateMapper();
    }

    public static class ScoutMapper
    {
        public static IMapper Mapper { get; } = new MapperConfiguration(cfg => cfg.AddProfile<ScoutMappingProfile>()).CreateMapper();
    }

    public static class AppointmentMapper
    {
        public static IMapper Mapper { get; } = new MapperConfiguration(cfg => cfg.CreateMap<Appointment, AppointmentReponse>()).CreateMapper();
    }

    public static class ReportMapper
    {
        public static IMapper Mapper { get; } = new MapperConfiguration(cfg => cfg.CreateMap<Report, ReportResponse>()).CreateMapper();
    }

    public static class LocationScoutMapper
    {
        /// <summary>
        /// Amount still maps to Amount by name, and this rule also copies it into PlayerAmount, so
        /// both fields carry the same value.
        /// </summary>
        public static IMapper Mapper { get; } = new MapperConfiguration(cfg => cfg.CreateMap<LocationScout, LocationScoutResponse>()
            .ForMember(x => x.PlayerAmount, o => o.MapFrom(p => p.Amount))).CreateMapper();
    }
}
