/*
 * Registers a device for push messages or refreshes an existing one, keyed by DeviceId. A new
 * DeviceId creates a device with the person and FCM token. A known DeviceId gets its token
 * replaced. When a person is also given, the device moves to that person, and another device of
 * the same person that shares the DeviceId prefix before the first underscore is removed. The
 * returned Success carries the stored device's Id.
 */
using MediatR;
using EvreTix.Application.Commands.Device;
using EvreTix.Application.Responses;
using EvreTix.Core.Repositories;

namespace EvreTix.Application.Handlers.CommandHandlers
{
    public class RegisterDeviceHandler : IRequestHandler<RegisterDeviceCommand, CommandResponse>
    {
        private readonly IDeviceRepository _deviceRepository;

        public RegisterDeviceHandler(IDeviceRepository deviceRepository)
        {
            _deviceRepository = deviceRepository;
        }
        public async Task<CommandResponse> Handle(RegisterDeviceCommand request, CancellationToken cancellationToken)
        {


            var response = await _deviceRepository.GetAsync(p => p.DeviceId == request.DeviceId);
            var deviceResponse = response.FirstOrDefault();

            // Only the first device with this DeviceId is used, and a new device is created when
            // none exists.
            if (deviceResponse is null)
            {

                deviceResponse = await _deviceRepository.AddAsync(new Core.Entities.Device()
                {
                    PersonId = request.PersonId,
                    DeviceId = request.DeviceId,
                    FcmToken = request.FcmToken
                });
            }
            else
            {

                // A null PersonId leaves the current owner in place and skips the removal of the
                // older install.
                if (request.PersonId != null)
                {
                    deviceResponse.PersonId = request.PersonId;

                    //delete old version of this app
                    var devicePrefix = request.DeviceId.Split("_")[0] + "_";
                    // For example, DeviceId "android_42" gives the prefix "android_", so the same
                    // person's "android_17" is deleted while "ios_5" stays; only the first match
                    // is removed.
                    var oldDevice = (await _deviceRepository.GetAsync(p => p.PersonId == request.PersonId && p.DeviceId != request.DeviceId && p.DeviceId.StartsWith(devicePrefix))).FirstOrDefault();

                    if (oldDevice != null)
                    {
                        await _deviceRepository.DeleteAsync(oldDevice);
                    }


                }
                // The token is refreshed on every re-registration, whether or not a person is
                // given.
                deviceResponse.FcmToken = request.FcmToken;
                await _deviceRepository.UpdateAsync(deviceResponse);
            }
           

            return new Success()

            {
                Id = deviceResponse.Id
            };

        }
    }
}
