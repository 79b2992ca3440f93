/*
 * Account holder shared by scouts and players. The account test checks that the stored Password
 * differs from the plain text sent at registration.
 */
namespace EvreTix.Core.Entities
{
    public class Person
    {
        public Guid Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Phone { get; set; }
        public string Password { get; set; }
    }
}
