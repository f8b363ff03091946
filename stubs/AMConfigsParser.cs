// Stand-in for the build params parser (AMConfigsParser): reads the build params from the JSON settings file
// Resources/AMBuildParams.json beside the program, or from the file the host names.
using System;
using System.IO;
using System.Text.Json;

namespace AMConfigsParser
{
    public class AMBuildParams
    {
        public string innerID;
    }

    public static class AMParseJsonConfig
    {
        public static string file = Path.Combine(AppContext.BaseDirectory, "Resources", "AMBuildParams.json");

        public static AMBuildParams GetAMBuildParams()
        {
            return JsonSerializer.Deserialize<AMBuildParams>(File.ReadAllText(file), new JsonSerializerOptions { IncludeFields = true });
        }
    }
}
