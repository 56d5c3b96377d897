/*
 * Runs a job in a child process and turns the child's standard error output into a result object.
 * Each launch takes the lowest free process number, which is passed to the child as --procNumber
 * and kept in a lock-guarded map so Dispose can kill children that are still running. A finally
 * block releases the number. The first stderr line that starts with the given prefix carries a
 * Base64 NetDataContractSerializer payload. That payload is deserialized, then rethrown if it is
 * an exception and returned otherwise.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;
using update.Lib.Contracts;

using update.Lib.Contracts.IO;
using update.Lib.Contracts.IO.IsolatedStorage;

namespace update.Lib.Jobs
{
    [Export(typeof(IProcessLauncher), Scope = "update/Application")]
    public class ProcessLauncher : IProcessLauncher, IDisposable
    {
        private readonly Dictionary<int, Process> _runningProcesses = new Dictionary<int, Process>();
        /// <summary>
        /// This is the highest number handed out so far, and numbers above it are never in the map.
        /// </summary>
        private int _lastMaxProcNumber = 1;

        public object ExecuteRemoteProcess(string processPath, string arguments, string resultPrefix)
        {
            using (var process = new Process())
            {
                int procNumber;

                lock (_runningProcesses)
                {
                    // The number is chosen and the arguments extended inside the lock, so two
                    // concurrent launches cannot take the same number.
                    procNumber = AddNewProcess(process);
                    arguments += string.Format(" --procNumber={0}", procNumber);
                }

                try
                {
                    process.StartInfo.ErrorDialog = false;

                    process.StartInfo = new ProcessStartInfo(processPath, arguments);
                    process.StartInfo.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
                    process.StartInfo.CreateNoWindow = true;
                    process.StartInfo.UseShellExecute = false;
                    process.StartInfo.RedirectStandardError = true;

                    process.Start();
                    // Stderr is read to the end before WaitForExit, because waiting first could
                    // block once the child fills the stderr pipe.
                    var result = process.StandardError.ReadToEnd();

                    process.WaitForExit();

            // Lines without the prefix are ignored, and if none match, the method returns null
            // after the child exits.
            var splitted = result.Split(new[] { Environment.NewLine }, StringSplitOptions.None);

            foreach (var line in splitted)
            {
                    if (line.StartsWith(resultPrefix))
                    {
                                var serializedResult = line.Remove(0, resultPrefix.Length).Trim();

                                var serializer = new NetDataContractSerializer();
                                var bytes = Convert.FromBase64String(serializedResult);

                                using (var stream = new MemoryStream(bytes))
                                {
                                    var deserializedResult = serializer.Deserialize(stream);

                                    if (deserializedResult is Exception)
                                        throw (Exception)deserializedResult;

                                    return deserializedResult;
                                }
                            }
                }
                }
                finally
                {
                    lock (_runningProcesses)
                    {
                        _runningProcesses.Remove(procNumber);
                    }
                }

                return null;
            }
        }

        public void Dispose()
        {
            lock (_runningProcesses)
            {
                foreach (var process in _runningProcesses.Values)
                {
                    try
                    {
                        process.Refresh();

                        if (!process.HasExited)
                        {
                            process.Kill();
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        private int AddNewProcess(Process process)
        {
            // The lowest free slot is reused. With 1 and 3 in the map and a maximum of 3, a new
            // process gets 2. With 1 to 3 all in use, the maximum becomes 4 and the process gets
            // 4.
            for (int i = 1; i <= _lastMaxProcNumber; i++)
            {
                if (!_runningProcesses.ContainsKey(i))
                {
                    _runningProcesses.Add(i, process);
                    return i;
                }
            }

            _lastMaxProcNumber++;
            _runningProcesses.Add(_lastMaxProcNumber, process);

            return _lastMaxProcNumber;
        }
    }
}
