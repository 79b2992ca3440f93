using EvreTix.FcmPusher;

namespace EvreTix.Core.Enums
{
    /// <summary>
    /// Appointment statuses as the player side names them.
    /// </summary>
    public enum AppoinmentStatus
    {
        Waiting = 1,
        Accepted = 2,
        Canceled = 4,
    }

    /// <summary>
    /// Appointment statuses as the scout side names them; 7 is shown while the match runs, never stored.
    /// </summary>
    public enum AppointmentStatus
    {
        Approved = 2,
        Canceled = 5,
        WaitingToBeCompleted = 7,
        Completed = 8,
    }

    public enum AppoinmentTempStatus
    {
        Accept = 2,
        Canceled = 4,
    }

    /// <summary>
    /// 0 is a payment just made.
    /// </summary>
    public enum PaymentStatus
    {
        Success = 1,
        Canceled = 2,
        Completed = 3,
    }

    public enum PaymentAction
    {
        Pay = 1,
    }

    /// <summary>
    /// The scout casts an appointment's status to this type, so 3 and 5 follow those statuses.
    /// </summary>
    public enum PushNotificationType
    {
        [PushNotif(Title = "New appointment", Body = "A player booked a match visit.")]
        Appointment = 1,
        [PushNotif(Title = "Appointment approved", Body = "The scout accepted your match visit.")]
        AppointmentApproved = 2,
        [PushNotif(Title = "Appointment refused", Body = "The scout refused your match visit.")]
        AppointmentRefused = 3,
        [PushNotif(Title = "Appointment canceled", Body = "The player canceled the match visit.")]
        Cancel = 4,
        [PushNotif(Title = "Appointment canceled", Body = "The scout canceled your match visit.")]
        AppointmentCanceled = 5,
        [PushNotif(Title = "New appointment", Body = "A player paid for a match visit.")]
        addAppointment = 6,
        [PushNotif(Title = "Match reminder", Body = "Your match visit starts now.")]
        AppointmentReminder24 = 10,
    }
}
