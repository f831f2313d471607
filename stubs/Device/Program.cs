// Part of the Android stand-in: hands the app to the device, which starts it and reads its
// commands from standard input. Usage: dotnet run --project stubs/Device [-- --data DIR]
namespace AndroidDevice
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Android.App.Device.Run(typeof(Calculator.Advanced.MainActivity).Assembly, args);
        }
    }
}
