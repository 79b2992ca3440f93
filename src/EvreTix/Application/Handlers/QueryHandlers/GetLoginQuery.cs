/*
 * Checks a phone number and password against the stored person and reports one of three outcomes
 * in a CommandResponse: not registered, success with the person's Id, or wrong credentials.
 */
using MediatR;
using Microsoft.AspNetCore.Identity;
using EvreTix.Application.Commands;
using EvreTix.Application.Responses;
using EvreTix.Core.Entities;
using EvreTix.Core.Repositories;

namespace EvreTix.Application.Handlers.QueryHandlers
{
    public class GetLoginQuery : IRequestHandler<LoginPersonCommand, CommandResponse>
    {
        private readonly IPersonRepository _personRepository;

        public GetLoginQuery(IPersonRepository personRepository)
        {
            _personRepository = personRepository;
        }
        public async Task<CommandResponse> Handle(LoginPersonCommand request, CancellationToken cancellationToken)
        {
            var Person = await _personRepository.GetPersonByPhoneNumber(request.PhoneNumber);
            // An unknown phone number returns before any hashing is done.
            if(Person is null)
            {
                return new CommandResponse()
                {
                    Success=false,
                    Message="Please Register!"
                };
            }
            // Any result other than Failed, including SuccessRehashNeeded, counts as a valid
            // password, and the stored hash is not rewritten here.
            if(new PasswordHasher<Person>().VerifyHashedPassword(Person, Person.Password, request.Password) != PasswordVerificationResult.Failed)
            {
                return new CommandResponse()
                {
                    Success=true,
                    Message="Login Successfull",
                    Id= Person.Id
                };
            }
            // Reached only when the person exists but the password check failed.
            return new CommandResponse()
            {
                Success = false,
                Message = "Username or Password aren't correct!"
            };
        }
    }
}
