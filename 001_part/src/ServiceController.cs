/*
 * Command-line tool that stops, starts or restarts the local Windows service named ulscontrol, and
 * only when the current user is in the Administrators role. Main checks that role, reads the first
 * argument and calls the stop and start helpers. Each helper finds the service by name, sends the
 * request, then polls its status once a second for about ten seconds. Failures end quietly with no
 * message.
 */
using System;
using System.Diagnostics;
using System.ServiceProcess;
using System.Threading;
using System.Security.Principal;
using System.Linq;

namespace ServiceController
{
    static class Program
    {
        static void Main(string[] args)
        {
            // The role check runs before the argument check, so a non-admin sees this message even
            // with no arguments.
            if (!IsUserAdministrator())
            {
                Console.WriteLine("Should be administrator to run");
                return;
            }

            if (args.Length < 1)
            {
                Console.WriteLine("Usage: ServiceController [/stop] [/start] [/restart]");
                return;
            }

            // Only the first argument is read, and it is lowercased, so /STOP matches /stop; any
            // other value reaches default and exits with no output.
            switch (args[0].ToLowerInvariant())
            {
                case "/stop":
                    StopPELVEBEXService();
                    break;
                case "/start":
                    StartPELVEBEXService();
                    break;
                // If Stop throws, the start is still attempted.
                case "/restart":
                    StopPELVEBEXService();
                    StartPELVEBEXService();
                    break;
                default:
                    break;
            }
        }

        private static bool IsUserAdministrator()
        {
            try
            {
                WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
                return principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch(UnauthorizedAccessException ex)
            {
                // Any failure to read the identity or role counts as not an administrator.
                return false;
            }
            catch(Exception ex)
            {
                return false;
            }
        }

        private static System.ServiceProcess.ServiceController FindService()
        {
            // Lowercasing makes the match case-insensitive; null when no service has that name,
            // which both callers treat as nothing to do.
            return System.ServiceProcess.ServiceController.GetServices().
                     FirstOrDefault(scont => scont.ServiceName.ToLowerInvariant() == "ulscontrol");
        }

        private static void StopPELVEBEXService()
        {
            try
            {
                var ulscontrolSvc = FindService();
                if (ulscontrolSvc == null)
                    return;

                try
                {
                    ulscontrolSvc.Stop();
                }
                catch (Exception ex)
                {
                    // A rejected stop request ends the method at once, with no wait.
                    return;
                }

                Stopwatch sw = new Stopwatch();
                sw.Start();
                // The time is checked before each one-second sleep, so the wait can overrun: at
                // 9.5 s elapsed, one more sleep ends near 10.5 s.
                while (ulscontrolSvc.Status != ServiceControllerStatus.Stopped && sw.ElapsedMilliseconds < 10000) //10sec
                {
                    System.Threading.Thread.Sleep(1000);
                    // ServiceController caches Status; Refresh makes the next check read the
                    // current state.
                    ulscontrolSvc.Refresh();
                }
            }
            catch (Exception ex)
            {
            }
        }

        private static bool StartPELVEBEXService()
        {
            try
            {
                var ulscontrolSvc = FindService();
                if (ulscontrolSvc == null)
                    return false;

                try
                {
                    ulscontrolSvc.Start();
                }
                catch (Exception ex)
                {
                    return false;
                }

                Stopwatch sw = new Stopwatch();
                sw.Start();
                while (ulscontrolSvc.Status != ServiceControllerStatus.Running && sw.ElapsedMilliseconds < 10000) //10sec
                {
                    System.Threading.Thread.Sleep(1000);
                    ulscontrolSvc.Refresh();
                }
                // False after a timeout, even if the service is still starting.
                return ulscontrolSvc.Status == ServiceControllerStatus.Running;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
    }
}
