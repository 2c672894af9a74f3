namespace DatabaseLinker;

using System;
using System.Runtime.InteropServices;

using Extensibility;

using global::DatabaseLinker.Properties;
using global::Elnerex;
using global::Elnerex.MindManager.Interop;

/// <summary>The object for implementing an Add-in.</summary>
/// <seealso class='IDTExtensibility2' />
[GuidAttribute("8E5F69B0-924B-4b3e-8CB7-61135FFA21F5")]
[CLSCompliant(false)]
[ComVisibleAttribute(true)]
[ProgId("Elnerex.DatabaseLinker.AddIn.2")]
public class Connect: IDTExtensibility2
{
    /// <summary>
    /// Created only when OnConnection succeeds; null otherwise.
    /// </summary>
    private Component _component;

    /// <summary>Implements the constructor for the Add-in object.</summary>
    public Connect()
    {
    }

    /// <summary>Implements the OnConnection method of the IDTExtensibility2 interface.</summary>
    /// <param name='application'>Root object of the host application.</param>
    /// <param name='connectMode'>Describes how the Add-in is being loaded.</param>
    /// <param name='addInInst'>Object representing this Add-in.</param>
    /// <param name='custom'>Array of parameters that are host application specific.</param>
    /// <seealso class='IDTExtensibility2' />
    public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom)
    {
        // Any exception thrown here would cross the COM boundary into the host, so every failure
        // is routed to HandleError.
        try
        {
            Application mindManager = (Application)application;
            // Topic-type names and menu captions come from localized resources, so the UI culture
            // must be switched to the host's language before the component builds them.
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(mindManager.MindManagerLanguage);
            // Construction happens inside the try so a failure is reported through HandleError
            // instead of escaping into the host's load sequence.
            _component = new Component(mindManager);
        }
        catch (Exception ex)
        {
            Utility.HandleError(ex);
        }
    }

    /// <summary>Implements the OnDisconnection method of the IDTExtensibility2 interface.</summary>
    /// <param name='disconnectMode'>Describes how the Add-in is being unloaded.</param>
    /// <param name='custom'>Array of parameters that are host application specific.</param>
    /// <seealso class='IDTExtensibility2' />
    public void OnDisconnection(ext_DisconnectMode disconnectMode, ref Array custom)
    {
        try
        {
            // The field stays null when OnConnection failed, so disconnection must tolerate a
            // component that was never created.
            if (_component != null)
            {
                _component.Dispose();
            }
        }
        catch (Exception ex)
        {
            Utility.HandleError(ex);
        }
    }

    /// <summary>Implements the OnAddInsUpdate method of the IDTExtensibility2 interface.</summary>
    /// <param name='custom'>Array of parameters that are host application specific.</param>
    /// <seealso class='IDTExtensibility2' />
    public void OnAddInsUpdate(ref Array custom)
    {
    }

    /// <summary>Implements the OnStartupComplete method of the IDTExtensibility2 interface.</summary>
    /// <param name='custom'>Array of parameters that are host application specific.</param>
    /// <seealso class='IDTExtensibility2' />
    public void OnStartupComplete(ref Array custom)
    {
    }

    /// <summary>Implements the OnBeginShutdown method of the IDTExtensibility2 interface.</summary>
    /// <param name='custom'>Array of parameters that are host application specific.</param>
    /// <seealso class='IDTExtensibility2' />
    public void OnBeginShutdown(ref Array custom)
    {
    }
}
