// Stand-in for the DeviceMotion plugin (the device's accelerometer). Readings come from lines
// "x y z" typed on the program's standard input, one SensorValueChanged event each, so tilt can
// be fed by hand or by a pipe.
using System;
using System.Globalization;
using System.Threading;
using DeviceMotion.Plugin.Abstractions;

namespace DeviceMotion.Plugin.Abstractions
{
    public enum MotionSensorType
    {
        Accelerometer
    }

    public enum MotionSensorDelay
    {
        Default
    }

    /// <summary>
    /// A reading on the three axes.
    /// </summary>
    public class MotionVector
    {
        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }
    }

    /// <summary>
    /// One reading of one sensor.
    /// </summary>
    public class SensorValueChangedEventArgs : EventArgs
    {
        public MotionSensorType SensorType { get; set; }

        public object Value { get; set; }
    }

    /// <summary>
    /// The device's motion sensors.
    /// </summary>
    public class DeviceMotionSensors
    {
        private Thread m_Reader;

        public event EventHandler<SensorValueChangedEventArgs> SensorValueChanged;

        /// <summary>
        /// Starts reading the standard input; a second start keeps the first reader.
        /// </summary>
        public void Start(MotionSensorType i_SensorType, MotionSensorDelay i_Delay)
        {
            Console.WriteLine("DeviceMotion: {0} started; type lines \"x y z\" to tilt", i_SensorType);
            if (m_Reader == null)
            {
                m_Reader = new Thread(() => readLines(i_SensorType)) { IsBackground = true };
                m_Reader.Start();
            }
        }

        private void readLines(MotionSensorType i_SensorType)
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                string[] axes = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                double x, y, z;
                if (axes.Length == 3 && double.TryParse(axes[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                    && double.TryParse(axes[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y)
                    && double.TryParse(axes[2], NumberStyles.Float, CultureInfo.InvariantCulture, out z))
                {
                    Console.WriteLine("DeviceMotion: {0} {1} {2} {3}", i_SensorType, x, y, z);
                    if (SensorValueChanged != null)
                    {
                        MotionVector reading = new MotionVector { X = x, Y = y, Z = z };
                        SensorValueChanged(this, new SensorValueChangedEventArgs { SensorType = i_SensorType, Value = reading });
                    }
                }
            }
        }
    }
}

namespace DeviceMotion.Plugin
{
    /// <summary>
    /// The plugin's entry point.
    /// </summary>
    public static class CrossDeviceMotion
    {
        private static readonly DeviceMotionSensors sr_Current = new DeviceMotionSensors();

        public static DeviceMotionSensors Current
        {
            get { return sr_Current; }
        }
    }
}
