/*
 * Wraps a Quartz scheduler to send a push message to one device at a set time. SetScadule stores
 * the message and the device in the job's data map under fixed keys. PushJob reads them back under
 * the same keys when the trigger fires.
 */
using EvreTix.Application.Model;
using EvreTix.Core.Entities;
using EvreTix.FcmPusher;
using Quartz;

namespace EvreTix.Application
{
    /// <summary>
    /// Schedules pushes with Quartz, one job for each name and group. Scheduling a name again replaces
    /// its job.
    /// </summary>
    public class Scaduler
    {
        private readonly IScheduler _scheduler;

        public Scaduler(IScheduler scheduler)
        {
            _scheduler = scheduler;
        }

        public async Task SetScadule(string name, string group, DateTime time, PushMessageModel push, Device device)
        {
            var job = JobBuilder.Create<PushJob>().WithIdentity(name, group).Build();
            job.JobDataMap.Put(nameof(PushMessageModel), push);
            job.JobDataMap.Put(nameof(Device), device);
            // With no schedule added, the trigger fires once at time. The DateTime converts to
            // DateTimeOffset, where an unspecified Kind is read as local time.
            var trigger = TriggerBuilder.Create().WithIdentity(name, group).StartAt(time).Build();
            await _scheduler.ScheduleJob(job, new[] { trigger }, true);
        }

        public async Task CancelScadule(string name, string group)
        {
            // Removes the job together with its triggers. For an unknown key Quartz returns false,
            // which is ignored here.
            await _scheduler.DeleteJob(new JobKey(name, group));
        }

        public class PushJob : IJob
        {
            public Task Execute(IJobExecutionContext context)
            {
                var push = (PushMessageModel)context.MergedJobDataMap[nameof(PushMessageModel)];
                var device = (Device)context.MergedJobDataMap[nameof(Device)];
                // The push task is returned, so Quartz treats the job as running until the send
                // finishes.
                return Admin_PusherService.PushDataMessage(push.MessageBody, device, response => { },
                    push.Type, push.ClientType, push.Title, push.Data);
            }
        }
    }
}
