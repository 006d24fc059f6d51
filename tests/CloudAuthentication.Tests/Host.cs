using CloudAuthentication;
using System;
using System.IO;
using Xunit;

// License, Constants and the stand-in are static state shared by every test.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CloudAuthentication.Tests
{
    /// <summary>
    /// What a host does before calling jobs: Config with a fresh licence file path and log folder.
    /// </summary>
    internal static class Host
    {
        public static string Configure(IAuthentication service)
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            service.Config("", Path.Combine(folder, "license.dat"), folder);
            return folder;
        }

        public static string ErrorCode(string json)
        {
            return JSONParser.Dynamic(json).error.code;
        }
    }
}
