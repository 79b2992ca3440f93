/*
 * Deletes the person with the given phone number. The reply is NoAcess when no person has that
 * number and Success otherwise.
 */
using MediatR;
using EvreTix.Application.Commands;
using EvreTix.Application.Responses;
using EvreTix.Core.Repositories;

namespace EvreTix.Application.Handlers.CommandHandlers
{
    public class DeletePersonHandler : IRequestHandler<DeletePersonCommand, CommandResponse>
    {
        private readonly IPersonRepository _personRepository;

        public DeletePersonHandler(IPersonRepository personRepository)
        {
            _personRepository = personRepository;
        }
        public async Task<CommandResponse> Handle(DeletePersonCommand request, CancellationToken cancellationToken)
        {
            var person = await _personRepository.GetPersonByPhoneNumber(request.PhoneNumber);
            if (person is null)
            {
                // An unknown number gives NoAcess rather than an exception, so deleting the same
                // number twice fails softly the second time.
                return new NoAcess();
            }
            await _personRepository.DeleteAsync(person);
            return new Success();
        }
    }
}
