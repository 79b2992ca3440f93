/*
 * MediatR handlers for scout transactions. One looks up the payment tied to an appointment, one
 * records a transaction linking an appointment, a scout and a payment, and one lists a scout's
 * transactions a page at a time. Each handler holds only the repository it is given and keeps no
 * state between requests, so every call goes straight to that repository.
 */
using MediatR;
using EvreTix.Application.Commands.Scout;
using EvreTix.Application.Commands.Scout.ScoutTransaction;
using EvreTix.Application.Responses;
using EvreTix.Core.Repositories;
using EvreTix.Core.Repositories.Base;

namespace EvreTix.Application.Handlers.Scout.CommandHandlers
{
    public class GetPaymentByAppointmentHandler : IRequestHandler<GetPaymentByAppointmentCommand, Core.Entities.Payment>
    {
        private readonly IRepository<Core.Entities.Payment, long> _paymentRepository;

        public GetPaymentByAppointmentHandler(IRepository<Core.Entities.Payment, long> paymentRepository)
        {
            _paymentRepository = paymentRepository;
        }
        public async Task<Core.Entities.Payment> Handle(GetPaymentByAppointmentCommand request, CancellationToken cancellationToken)
        {
            // Returns null when no payment has this AppointmentId. If several do, the query has no
            // ordering, so which one comes back is not fixed.
            return (await _paymentRepository.GetAsync(p => p.AppointmentId == request.AppointmentId)).FirstOrDefault();
        }
    }

    public class CreateScoutTransactionScoutHandler : IRequestHandler<CreateScoutTransactionScoutCommand, CommandResponse>
    {
        private readonly IScoutTransactionRepository _scoutTransactionRepository;

        public CreateScoutTransactionScoutHandler(IScoutTransactionRepository scoutTransactionRepository)
        {
            _scoutTransactionRepository = scoutTransactionRepository;
        }
        public async Task<CommandResponse> Handle(CreateScoutTransactionScoutCommand request, CancellationToken cancellationToken)
        {
            // AddAsync saves at once, so entity.Id below is the key written back after the insert.
            // A failed save throws out of this handler instead of returning a failure response.
            var entity = await _scoutTransactionRepository.AddAsync(new Core.Entities.ScoutTransaction
            {
                AppointmentId = request.AppointmentId,
                ScoutId = request.ScoutId,
                PaymentId = request.PaymentId
            });
            return new Success() { Id = entity.Id };
        }
    }

    public class GetAllScoutTransactionScoutHandler : IRequestHandler<GetAllScoutTransactionScoutCommand, List<Core.Entities.ScoutTransaction>>
    {
        private readonly IScoutTransactionRepository _scoutTransactionRepository;

        public GetAllScoutTransactionScoutHandler(IScoutTransactionRepository scoutTransactionRepository)
        {
            _scoutTransactionRepository = scoutTransactionRepository;
        }
        public async Task<List<Core.Entities.ScoutTransaction>> Handle(GetAllScoutTransactionScoutCommand request, CancellationToken cancellationToken)
        {
            // The request itself is passed as the paging parameter, so its paging fields pick the
            // page while the predicate limits rows to the requested scout.
            return (await _scoutTransactionRepository.GetScoutTransaction(request, p => p.ScoutId == request.ScoutId)).ToList();
        }
    }
}
