/*
 * Base for admin controllers: keeps the injected Scaduler for subclasses and reads the IsAdmin
 * claim, which bool.Parse turns into a flag and throws on when it is absent or not True or False.
 */
using EvreTix.Core.Entities;
using EvreTix.Core.Enums;
using EvreTix.Application.Model;
using EvreTix.Application.Queries;
using EvreTix.Application.Responses;
using EvreTix.FcmPusher;
using MediatR;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Security.Claims;
using Jalbenex.FcmPusher.Model;

namespace EvreTix.Api.Controllers._Base
{
    public class BaseAdminController : BaseApiController
    {
        protected readonly Scaduler _scaduler;
        public BaseAdminController(IMediator mediator, Scaduler scaduler) : base(mediator)
        {
            _scaduler = scaduler;
        }
        protected bool isAdmin => bool.Parse(Request.HttpContext.User.FindFirstValue("IsAdmin"));

    
    }
}
