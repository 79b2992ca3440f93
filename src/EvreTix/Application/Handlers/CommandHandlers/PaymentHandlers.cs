/*
 * Handlers that create, update and read payments and temporary appointments through the generic
 * repository. A payment is created with a caller-chosen Token and later found again by that same
 * token. Temporary appointments are likewise read and updated by Token. Writes reply Success with
 * the record's Id, or NoAcess when no record matches the token.
 */
using AutoMapper;
using MediatR;
using EvreTix.Application.Commands.Payment;
using EvreTix.Application.Commands.Player.AppointmentTemp;
using EvreTix.Application.Responses;
using EvreTix.Core.Entities;
using EvreTix.Core.Repositories.Base;

namespace EvreTix.Application.Handlers.CommandHandlers
{
    public class CreatePaymentHandler : IRequestHandler<CreatePaymentCommand, CommandResponse>
    {
        private readonly IRepository<Core.Entities.Payment, long> _paymentRepository;

        public CreatePaymentHandler(IRepository<Core.Entities.Payment, long> paymentRepository)
        {
            _paymentRepository = paymentRepository;
        }
        public async Task<CommandResponse> Handle(CreatePaymentCommand request, CancellationToken cancellationToken)
        {
            // Status is not set here, so the new payment keeps the entity's initial status until
            // UpdatePaymentHandler changes it.
            var entity = await _paymentRepository.AddAsync(new Core.Entities.Payment
            {
                Action = request.Action,
                Amount = request.Amount,
                LocationScoutId = request.LocationScoutId,
                PersonId = request.PersonId,
                Token = request.Token
            });
            // The Id returned is the one the entity carries after AddAsync.
            return new Success() { Id = entity.Id };
        }
    }

    public class UpdatePaymentHandler : IRequestHandler<UpdatePaymentCommand, CommandResponse>
    {
        private readonly IRepository<Core.Entities.Payment, long> _paymentRepository;

        public UpdatePaymentHandler(IRepository<Core.Entities.Payment, long> paymentRepository)
        {
            _paymentRepository = paymentRepository;
        }
        public async Task<CommandResponse> Handle(UpdatePaymentCommand request, CancellationToken cancellationToken)
        {
            // The token "Wallet" repeats, so the newest payment with the token is the one meant.
            var entity = (await _paymentRepository.GetAsync(p => p.Token == request.Token)).MaxBy(p => p.Id);
            // MaxBy yields null when no payment has the token. For example, with three payments
            // under one token, ids 4, 9 and 12, only 12 is changed.
            if (entity is null)
            {
                return new NoAcess();
            }
            entity.Status = request.Status;
            // The value is copied as given, so a null AppointmentId removes any appointment link
            // the payment already had.
            entity.AppointmentId = request.AppointmentId;
            await _paymentRepository.UpdateAsync(entity);
            return new Success() { Id = entity.Id };
        }
    }

    public class CreateAppointmentTempHandler : IRequestHandler<CreateAppointmentTempCommand, CommandResponse>
    {
        /// <summary>
        /// The mapper is built once for the class. It fills AppointmentTemp members from same-named
        /// members of the command. AppointmentTemp members with no such counterpart keep their
        /// initial values.
        /// </summary>
        private static readonly IMapper Mapper = new MapperConfiguration(cfg => cfg.CreateMap<CreateAppointmentTempCommand, AppointmentTemp>()).CreateMapper();
        private readonly IRepository<AppointmentTemp, long> _appointmentTempRepository;

        public CreateAppointmentTempHandler(IRepository<AppointmentTemp, long> appointmentTempRepository)
        {
            _appointmentTempRepository = appointmentTempRepository;
        }
        public async Task<CommandResponse> Handle(CreateAppointmentTempCommand request, CancellationToken cancellationToken)
        {
            var entity = await _appointmentTempRepository.AddAsync(Mapper.Map<AppointmentTemp>(request));
            return new Success() { Id = entity.Id };
        }
    }

    public class GetAppointmentTempHandler : IRequestHandler<GetAppointmentTempCommand, AppointmentTemp>
    {
        private readonly IRepository<AppointmentTemp, long> _appointmentTempRepository;

        public GetAppointmentTempHandler(IRepository<AppointmentTemp, long> appointmentTempRepository)
        {
            _appointmentTempRepository = appointmentTempRepository;
        }
        public async Task<AppointmentTemp> Handle(GetAppointmentTempCommand request, CancellationToken cancellationToken)
        {
            // Replies null when no temporary appointment has the token. When several share it, the
            // first one the repository returns is used.
            return (await _appointmentTempRepository.GetAsync(p => p.Token == request.Token)).FirstOrDefault();
        }
    }

    public class UpdateAppointmentTempHandler : IRequestHandler<UpdateAppointmentTempCommand, CommandResponse>
    {
        private readonly IRepository<AppointmentTemp, long> _appointmentTempRepository;

        public UpdateAppointmentTempHandler(IRepository<AppointmentTemp, long> appointmentTempRepository)
        {
            _appointmentTempRepository = appointmentTempRepository;
        }
        public async Task<CommandResponse> Handle(UpdateAppointmentTempCommand request, CancellationToken cancellationToken)
        {
            // Only the first match by token is updated, and none is updated when the token is
            // unknown.
            var entity = (await _appointmentTempRepository.GetAsync(p => p.Token == request.Token)).FirstOrDefault();
            if (entity is null)
            {
                return new NoAcess();
            }
            // The enum is stored as its int value, because the entity's Status is an int.
            entity.Status = (int)request.Status;
            await _appointmentTempRepository.UpdateAsync(entity);
            return new Success() { Id = entity.Id };
        }
    }
}
