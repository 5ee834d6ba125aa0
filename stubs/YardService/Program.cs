// Stand-in for the terminal's yard management service, which can't be had here.
// Accepts the POST that CommonMethods.CallAPI sends: a JSON object with the fields DoorNumber,
// TrailerLength, TypeOfTrailer, TrailerNumber, TerminalStatus and TerminalID (strings, or numbers;
// the Authorization header is ignored). Each accepted task is printed as one line and appended to
// yard-tasks.log; the answer is 200 with a small JSON acknowledgement. An unreadable body or a
// missing field gets 400 with {"error":"..."}; any method other than POST gets 405.
// Start: dotnet run --project stubs/YardService [urlPrefix] [logFile]
// (defaults: http://localhost:5080/YardTask/ and yard-tasks.log in the current folder)
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;

internal static class Program
{
    private static readonly string[] Fields =
        { "DoorNumber", "TrailerLength", "TypeOfTrailer", "TrailerNumber", "TerminalStatus", "TerminalID" };

    private static void Main(string[] args)
    {
        string prefix = args.Length > 0 ? args[0] : "http://localhost:5080/YardTask/";
        string logPath = args.Length > 1 ? args[1] : Path.Combine(Directory.GetCurrentDirectory(), "yard-tasks.log");
        var listener = new HttpListener();
        listener.Prefixes.Add(prefix);
        listener.Start();
        Console.WriteLine("Yard service stand-in listening on " + prefix + ", logging to " + logPath);
        int taskId = 0;
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            if (context.Request.HttpMethod != "POST")
            {
                Answer(context, 405, new { error = "only POST is accepted" });
                continue;
            }
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, context.Request.ContentEncoding ?? Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            // The six values, in the order of Fields.
            string[] values = new string[Fields.Length];
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(body))
                {
                    if (doc.RootElement.ValueKind != JsonValueKind.Object)
                    {
                        throw new FormatException("body is not a JSON object");
                    }
                    for (int i = 0; i < Fields.Length; i++)
                    {
                        JsonElement value;
                        if (!doc.RootElement.TryGetProperty(Fields[i], out value)
                            || (value.ValueKind != JsonValueKind.String && value.ValueKind != JsonValueKind.Number))
                        {
                            throw new FormatException("missing field " + Fields[i] + " (a string or number is needed)");
                        }
                        values[i] = value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
                    }
                }
            }
            catch (Exception ex) when (ex is JsonException || ex is FormatException)
            {
                Answer(context, 400, new { error = ex is JsonException ? "body is not readable JSON" : ex.Message });
                continue;
            }
            taskId++;
            string line = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ") + " door=" + values[0] + " trailer=" + values[3]
                + " length=" + values[1] + " type=" + values[2] + " status=" + values[4] + " terminal=" + values[5];
            Console.WriteLine(line);
            File.AppendAllText(logPath, line + Environment.NewLine);
            Answer(context, 200, new { Status = "Accepted", TaskID = taskId, TrailerNumber = values[3], DoorNumber = values[0] });
        }
    }

    private static void Answer(HttpListenerContext context, int status, object payload)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(payload));
        context.Response.StatusCode = status;
        context.Response.ContentType = "application/json";
        context.Response.ContentLength64 = bytes.Length;
        try
        {
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.OutputStream.Close();
        }
        catch (HttpListenerException)
        {
            // The caller went away before the answer was written; go on with the next request.
        }
    }
}
