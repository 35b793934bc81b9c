// Stand-in for the Aurora host's environment: its event stream and its device manager.
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows;
using Aurora.Api;
using Aurora.Api.Devices;
using Aurora.Api.Modules;
using Aurora.Common;
using Aurora.Data;

namespace Aurora
{
    public static class ApplicationExtensions
    {
        private static readonly AuroraEnvironment Env = new AuroraEnvironment();

        public static AuroraEnvironment AuroraEnv(this Application application) => Env;

        public static string FindStrToken(this Application application, string key, bool flag, string fallback)
        {
            return application.TryFindResource(key) as string ?? fallback;
        }
    }
}

namespace Aurora.Data
{
    public class AuroraEvent
    {
        public string Name { get; set; }
        public object Param { get; set; }
    }
}

namespace Aurora.Api
{
    public interface IEventObservable
    {
        IObservable<AuroraEvent> AsObservable(string eventName);
    }

    public class EventBus : IEventObservable
    {
        private readonly Subject<AuroraEvent> mEvents = new Subject<AuroraEvent>();

        public IObservable<AuroraEvent> AsObservable(string eventName) => mEvents.Where(x => x.Name == eventName);

        public void Publish(string eventName, object param) => mEvents.OnNext(new AuroraEvent { Name = eventName, Param = param });
    }
}

namespace Aurora.Api.Modules
{
    public class DeviceManager
    {
        private readonly Dictionary<string, IDeviceConfig> mConfigs = new Dictionary<string, IDeviceConfig>();
        private readonly EventBus mEvents;

        public DeviceManager(EventBus events)
        {
            mEvents = events;
        }

        // The host activates a device with its config, keeps the config and tells the views.
        public int Activate(Device device, IDeviceConfig config)
        {
            mConfigs[device.DeviceId] = config;
            int result = device.Activate(config);
            mEvents.Publish("AURORA_SYS_DEVICE_ACTIVATED", device.DeviceId);
            return result;
        }

        public IDeviceConfig GetDeviceConfig(string deviceId) => mConfigs.TryGetValue(deviceId, out var config) ? config : null;
    }
}

namespace Aurora.Common
{
    public class AuroraEnvironment
    {
        public AuroraEnvironment()
        {
            DeviceManager = new DeviceManager(EventObservable);
        }

        public EventBus EventObservable { get; } = new EventBus();
        public DeviceManager DeviceManager { get; }
    }
}
