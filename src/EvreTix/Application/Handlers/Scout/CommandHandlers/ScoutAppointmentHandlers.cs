/*
 * Gives a scout lists of the appointments at their own locations by state, and reports the live
 * state of one appointment. Each list handler filters in the repository by the location's ScoutId
 * and a status. Some then filter further by comparing the appointment's end time with the local
 * clock, and every result is mapped to AppointmentReponse. GetMatchStartStatusHandler loads one
 * appointment, checks the scout and adjusts its status from the current time before mapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using EvreTix.Application.Commands.Scout.Appointment;
using EvreTix.Application.Mapper;
using EvreTix.Application.Responses;
using EvreTix.Core.Entities;
using EvreTix.Core.Enums;
using EvreTix.Core.Repositories;

namespace EvreTix.Application.Handlers.Scout.CommandHandlers
{
    public class GetAllScoutCanceledAppointmentHandler : IRequestHandler<GetAllScoutCanceledAppointmentCommand, List<AppointmentReponse>>
    {
        private readonly IAppointmentRepository _appointmentRepository;

        public GetAllScoutCanceledAppointmentHandler(IAppointmentRepository appointmentRepository)
        {
            _appointmentRepository = appointmentRepository;
        }
        public async Task<List<AppointmentReponse>> Handle(GetAllScoutCanceledAppointmentCommand request, CancellationToken cancellationToken)
        {
            // Canceled appointments are matched under both AppoinmentStatus.Canceled and
            // AppointmentStatus.Canceled, so rows stored with either enum's value are listed.
            var entities = (await _appointmentRepository.GetByScoutAsync(p => p.LocationScout.ScoutId == request.ScoutId && ( p.Status == (int)AppoinmentStatus.Canceled || p.Status == (int)AppointmentStatus.Canceled))).Select(p =>
            {

                return AppointmentMapper.Mapper.Map<AppointmentReponse>(p);
            }).ToList();

            return entities;
        }
    }
    public class GetAllScoutCompleteAppointmentHandler : IRequestHandler<GetAllScoutCompleteAppointmentCommand, List<AppointmentReponse>>
    {
        private readonly IAppointmentRepository _appointmentRepository;

        public GetAllScoutCompleteAppointmentHandler(IAppointmentRepository appointmentRepository)
        {
            _appointmentRepository = appointmentRepository;
        }
        public async Task<List<AppointmentReponse>> Handle(GetAllScoutCompleteAppointmentCommand request, CancellationToken cancellationToken)
        {
            // The end-time filter runs on the loaded results after the repository call. It keeps
            // only completed appointments whose end is at or before now.
            var entities = (await _appointmentRepository.GetByScoutAsync(p => p.LocationScout.ScoutId == request.ScoutId &&  p.Status == (int)AppointmentStatus.Completed)).Where(p => p.EndDateAndTime() <= DateTime.Now).Select(p =>
            {

                return AppointmentMapper.Mapper.Map<AppointmentReponse>(p);
            }).ToList();

            return entities;

        }
    }
    public class GetAllScoutInProgressAppointmentHandler : IRequestHandler<GetAllScoutInProgressAppointmentCommand, List<AppointmentReponse>>
    {
        private readonly IAppointmentRepository _appointmentRepository;

        public GetAllScoutInProgressAppointmentHandler(IAppointmentRepository appointmentRepository)
        {
            _appointmentRepository = appointmentRepository;
        }
        public async Task<List<AppointmentReponse>> Handle(GetAllScoutInProgressAppointmentCommand request, CancellationToken cancellationToken)
        {
                // Approved appointments are kept while their end is now or later, so one that ends
                // exactly now still shows.
                var entities = (await _appointmentRepository.GetByScoutAsync(p => p.LocationScout.ScoutId == request.ScoutId && p.Status == (int)AppointmentStatus.Approved)).Where(p => p.EndDateAndTime() >= DateTime.Now).ToList().Select(p =>
                {

                    return AppointmentMapper.Mapper.Map<AppointmentReponse>(p);
                }).ToList();

            return entities;
            }
        public DateTime converttoDateTime(DateTime date, TimeOnly time)
        {
            return new DateTime(date.Year, date.Month, date.Day, time.Hour, time.Minute, time.Second);
        }
    }
    public class GetAllScoutWaitingAppointmentHandler : IRequestHandler<GetAllScoutWaitingAppointmentCommand, List<AppointmentReponse>>
    {
        private readonly IAppointmentRepository _appointmentRepository;

        public GetAllScoutWaitingAppointmentHandler(IAppointmentRepository appointmentRepository)
        {
            _appointmentRepository = appointmentRepository;
        }
        public async Task<List<AppointmentReponse>> Handle(GetAllScoutWaitingAppointmentCommand request, CancellationToken cancellationToken)
        {
            // Only the Waiting status is matched and there is no time filter, so a waiting
            // appointment whose time has passed is still listed.
            var entities = (await _appointmentRepository.GetByScoutAsync(p => p.LocationScout.ScoutId == request.ScoutId && p.Status == (int)AppoinmentStatus.Waiting )).Select(p =>
            {

                return AppointmentMapper.Mapper.Map<AppointmentReponse>(p);
            }).ToList();

            return entities;

        }
    }

    public class GetMatchStartStatusHandler : IRequestHandler<GetMatchScoutCommand, AppointmentReponse>
    {
        private readonly IAppointmentRepository _appointmentRepository;

        public GetMatchStartStatusHandler(IAppointmentRepository appointmentRepository)
        {
            _appointmentRepository = appointmentRepository;
        }
        public async Task<AppointmentReponse> Handle(GetMatchScoutCommand request, CancellationToken cancellationToken)
        {
            // Ownership here is checked through the appointment's own ScoutId, while the list
            // handlers match through LocationScout.ScoutId.
            var entity = (await _appointmentRepository.GetByIdAsync(request.Id));
            // A missing appointment and one owned by another scout both return null, so the caller
            // cannot tell them apart.
            if (entity is null || entity.ScoutId != request.ScoutId)
            {
                return null;
            }

            // Both bounds are inclusive. For a 14:00–15:00 appointment, any time from 14:00
            // through 15:00 turns Approved into WaitingToBeCompleted.
            if(entity.EndDateAndTime() >= DateTime.Now && entity.StartDateAndTime() <= DateTime.Now && entity.Status == (int)AppointmentStatus.Approved)
            {
                entity.Status = (int)AppointmentStatus.WaitingToBeCompleted;
            }

            // A completed appointment whose end has passed is given status 9. No repository update
            // follows, so these changes are carried only by the mapped response.
            if(entity.EndDateAndTime() < DateTime.Now && entity.Status == (int)AppointmentStatus.Completed)
            {
                entity.Status = 9;
            }


            return AppointmentMapper.Mapper.Map<AppointmentReponse>(entity);
            }
        }
    }
