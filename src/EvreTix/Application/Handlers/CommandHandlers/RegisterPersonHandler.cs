/*
 * Signs a person up by phone number. When no person has that number, a new Person with a fresh
 * Guid and a hashed password is stored and returned, mapped to PersonResponse. When the number is
 * already taken, nothing is written and an empty PersonResponse comes back.
 */
using MediatR;
using Microsoft.AspNetCore.Identity;
using EvreTix.Application.Commands;
using EvreTix.Application.Mapper;
using EvreTix.Application.Responses;
using EvreTix.Core.Entities;
using EvreTix.Core.Repositories;

namespace EvreTix.Application.Handlers.CommandHandlers
{
    public class RegisterPersonHandler : IRequestHandler<RegisterPersonCommand, PersonResponse>
    {
        private readonly IPersonRepository _personRepository;  

        public RegisterPersonHandler(IPersonRepository personRepository)
        {
            _personRepository = personRepository;
        }
        public async Task<PersonResponse> Handle(RegisterPersonCommand request, CancellationToken cancellationToken)
        {
            var person= await _personRepository.GetPersonByPhoneNumber(request.PhoneNumber);
            if(person is null)
            {

                // Only the hash produced by PasswordHasher is kept in Password, and the login
                // handler checks against it with the same hasher type.
                person = new Person
                {
                    
                    Id=Guid.NewGuid(),
                    FirstName = request.FirstName,
                    LastName = request.LastName,
                    Phone = request.PhoneNumber,
                    Password = new PasswordHasher<Person>().HashPassword(null, request.Password),
                };
                await _personRepository.AddAsync(person);
                return PersonMapper.Mapper.Map<PersonResponse>(person);
            }
            // For a taken number, the PersonResponse keeps its default fields, which sets it apart
            // from the mapped new person.
            return new PersonResponse();
        }
    }
}
