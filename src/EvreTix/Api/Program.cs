/*
 * Builds and runs the web host. It registers controllers, the MySQL-backed ScoutDBContext, MediatR
 * handlers, scoped repositories, and singletons for scheduling, payment and email. JWT bearer
 * authentication validates tokens against the same issuer, audience and secret that the register
 * controllers sign with. A Quartz scheduler is created and started before the container is built,
 * and that running instance is what gets registered. Before serving, the database is created if it
 * is absent. The middleware then runs in the order CORS, authentication, authorization,
 * controllers.
 */
using System.Text;
using System.Text.Json.Serialization;
using EvreTix.Core.Caching;
using EvreTix.Core.Models;
using EvreTix.Core.Repositories;
using EvreTix.Core.Repositories.Base;
using EvreTix.FcmPusher;
using EvreTix.infrastructure.Repository;
using EvreTix.Payment;
using infrastructure.Data;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.EntityFrameworkCore;
using Microsoft.IdentityModel.Tokens;
using Quartz.Impl;

var builder = WebApplication.CreateBuilder(args);
var configuration = builder.Configuration;

builder.Services.AddControllers()
    .AddJsonOptions(options => options.JsonSerializerOptions.ReferenceHandler = ReferenceHandler.IgnoreCycles);
builder.Services.AddDbContext<ScoutDBContext>(options => options.UseMySQL(configuration.GetConnectionString("EvreTix")));
// Handlers are found by scanning the assembly that contains Scaduler. Only handlers in that
// assembly are registered.
builder.Services.AddMediatR(cfg => cfg.RegisterServicesFromAssembly(typeof(Scaduler).Assembly));

// Nothing reads a cache yet; the repositories take the factory all the same.
builder.Services.AddSingleton<Func<CacheTech, ICacheService>>(_ => tech => null);
// This open-generic registration makes any IRepository<TEntity, TKey> resolve to
// Repository<TEntity, TKey>. That is how handlers get IRepository<Payment, long> or
// IRepository<ClubConnections, long> without a line of their own.
builder.Services.AddScoped(typeof(IRepository<,>), typeof(Repository<,>));
builder.Services.AddScoped<IPersonRepository, PersonRepository>();
builder.Services.AddScoped<IPlayerRepository, PlayerRepository>();
builder.Services.AddScoped<IScoutRepository, ScoutRepository>();
builder.Services.AddScoped<IDeviceRepository, DeviceRepository>();
builder.Services.AddScoped<IAppointmentRepository, AppointmentRepository>();
builder.Services.AddScoped<ILocationScoutRepository, LocationScoutRepository>();
builder.Services.AddScoped<IReportRepository, ReportRepository>();
builder.Services.AddScoped<IScoutTransactionRepository, ScoutTransactionRepository>();

// The scheduler is started here, before Build. Everything that takes it from the container shares
// this one running instance.
var scheduler = await new StdSchedulerFactory().GetScheduler();
await scheduler.Start();
builder.Services.AddSingleton(scheduler);
builder.Services.AddSingleton<Scaduler>();
builder.Services.AddSingleton<PaypalClient>();
builder.Services.AddSingleton<IEmailSender, EmailSender>();
builder.Services.Configure<AppVersionModel>(configuration.GetSection("AppVersion"));
// The FCM settings go onto static members rather than through the container, so they hold for the
// whole process.
Admin_PusherService.Url = configuration["Fcm:Url"];
Admin_PusherService.ServerKey = configuration["Fcm:ServerKey"];

// Only the issuer, audience and signing key are set here. Every other TokenValidationParameters
// setting keeps its default.
builder.Services.AddAuthentication(JwtBearerDefaults.AuthenticationScheme)
    .AddJwtBearer(options => options.TokenValidationParameters = new TokenValidationParameters
    {
        ValidIssuer = configuration["JWT:ValidIssuer"],
        ValidAudience = configuration["JWT:ValidAudience"],
        IssuerSigningKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(configuration["JWT:Secret"])),
    });
// UseCors() below is called without a policy name, so this named policy applies only to endpoints
// marked [EnableCors("AllowOrigin")], such as the player registration.
builder.Services.AddCors(options => options.AddPolicy("AllowOrigin",
    policy => policy.AllowAnyOrigin().AllowAnyHeader().AllowAnyMethod()));

var app = builder.Build();

// A scope is needed because ScoutDBContext is registered as scoped. EnsureCreated builds the
// schema only when the database does not exist, and it leaves an existing database unchanged.
using (var scope = app.Services.CreateScope())
{
    scope.ServiceProvider.GetRequiredService<ScoutDBContext>().Database.EnsureCreated();
}

app.UseCors();
// Authentication must run before authorization so that the user from the token is known when
// authorization checks run.
app.UseAuthentication();
app.UseAuthorization();
app.MapControllers();
app.Run();

public partial class Program
{
}
