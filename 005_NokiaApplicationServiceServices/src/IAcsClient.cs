/*
 * Reads and writes a port number under the current user's registry key. Also declares the contract
 * of a reference-counted main service that raises trace events through LoggerCallback.
 */
using System;

namespace Nokia.ApplicationService.Services
{
    public delegate void LoggerCallback( int clientProcessId, string text );

    public static class ApplicationServiceLocator
    {
        public static int Port
        {
            get
            {
                // Opens the key read-only. A missing key throws ApplicationException. The int cast
                // throws if the Port value is absent or is not stored as a 32-bit integer.
                using( Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey( "SOFTWARE\\Nokia\\Application Service" ) )
                {
                    if( key == null )
                    {
                        throw new System.ApplicationException( "CurrentUser\\SOFTWARE\\Nokia\\Application Service - openning the registry key failed" );
                    }

                    return (int) key.GetValue( "Port" );
                }
            }

            set
            {
                // CreateSubKey opens the key for writing, creating it if it is missing. Because an
                // int is passed, SetValue stores Port as a DWORD, which the getter's cast can read
                // back.
                using( Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey( "SOFTWARE\\Nokia\\Application Service" ) )
                {
                    if( key == null )
                    {
                        throw new System.ApplicationException( "CurrentUser\\SOFTWARE\\Nokia\\Application Service - creating the registry key failed" );
                    }

                    key.SetValue( "Port", value );
                }
            }
        }
    }

    public interface IMainService
    {
        event LoggerCallback TraceFired;

        string ServicePort { get; }
        int RefCount { get; }

        int AddRef( int processId );

        int Release( int processId );

        string NextFreePort();

        bool ShutdownRequested { get; }
    }
}
