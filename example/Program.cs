// The host program's part: it creates one AuthenticationService and, for each line on standard
// input (a method name of IAuthentication, then its arguments, separated by tabs), calls that
// method through IAuthentication and prints what it returns.
using CloudAuthentication;
using System;
using System.Linq;
using System.Reflection;

namespace Example
{
    public static class Program
    {
        public static void Main()
        {
            IAuthentication service = new AuthenticationService();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] parts = line.Split('\t');
                object[] args = parts.Skip(1).ToArray<object>();
                // The overload is chosen by the number of arguments.
                MethodInfo method = typeof(IAuthentication).GetMethods().Single(m => m.Name == parts[0] && m.GetParameters().Length == args.Length);
                Console.WriteLine(parts[0] + ": " + method.Invoke(service, args));
            }
        }
    }
}
