// Stand-in for the Aurora host's device base: the host starts a device with Activate(config).
namespace Aurora.Api.Devices
{
    public enum DeviceType
    {
        Motor
    }

    public enum CommunicationType
    {
        Mock
    }

    public interface IConnConfig
    {
    }

    public interface IDeviceConfig
    {
        IConnConfig ConnConfig { get; set; }
    }

    public abstract class Device
    {
        public string DeviceId { get; protected set; }
        public DeviceType Type { get; protected set; }
        public CommunicationType CommType { get; protected set; }
        public bool IsSimul { get; protected set; }
        public bool IsActivated { get; private set; }

        public int Activate(IDeviceConfig config)
        {
            int result = DoActivate(config);
            IsActivated = result == 0;
            return result;
        }

        public int Deactivate()
        {
            int result = DoDeactivate();
            if (result == 0)
                IsActivated = false;
            return result;
        }

        protected abstract int DoActivate(IDeviceConfig config);
        protected abstract int DoDeactivate();
    }
}
