/*
 * Runs scheduled background processes inside the web host on a timer. StartAsync builds a Motor
 * from configuration and starts a timer that fires at once and then every _tiempoEspera minutes.
 * On each tick a new ProcesoContexto is opened, and if processes are active, each process due now
 * runs an indicator or alert load and gets its next run date moved forward. After that, the wait
 * interval is read from the database and the timer is rescheduled if the interval changed. _motor
 * is set once in Configurar before the timer starts, and each tick reads it.
 */
namespace FendaNo.Web.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using FendaNo.BD;
using FendaNo.BD.Contexto;
using FendaNo.Comun;
using FendaNo.Proceso.FM;
using FendaNo.Modelo.FM;

public class ProcesoHostedService: IHostedService, IDisposable
{
    /// <summary>
    /// Stays null until Configurar runs, so StopAsync and Dispose use ?. to handle a host whose
    /// setup failed.
    /// </summary>
    private Timer? _timer ;
    private IConfiguration _configuration;
    private Motor _motor = null!;
    /// <summary>
    /// Tick period in minutes. It starts at 240 and is replaced only by a positive value read from
    /// the database in ConfigurarTiempoEspera.
    /// </summary>
    private int _tiempoEspera = 240;

    public ProcesoHostedService(IConfiguration configuration)
    {
        _configuration = configuration;
    }
    public Task StartAsync(CancellationToken cancellationToken)
    {
        // Setup errors are written to the console and swallowed, so the host still starts, but
        // without a timer.
        try {
            Configurar();
        }
        catch (Exception ex) {
            System.Console.Out.WriteLine(ex.ToString());
        }
        
        return Task.CompletedTask;
    }
    public void EvaluarProcesos(object state) 
    {
        try {
            EvaluarProcesosAsync();
        }
        catch (Exception ex) {
            System.Console.Out.WriteLine(ex.ToString());
        }
        
    }

    private async Task EvaluarProcesosAsync() 
    {
        // Each tick uses its own context, built from the FM connection string and disposed when
        // the tick ends.
        using (ProcesoContexto contexto = new ProcesoContexto(_motor.CadenaConexionFM, _motor.Settings))
        {
            ProcesoPrc procesoPrc = new ProcesoPrc(contexto, _motor);
            try {
                // When processes are inactive, nothing runs or is logged, but the wait interval is
                // still refreshed below.
                if( procesoPrc.ProcesosActivos()) {
                    await procesoPrc.InsertarLogInformacion("Ejecución de procesos","Consulta de procesos");
                    List<Proceso_MFM> procesoLista = await procesoPrc.SeleccionarProcesoXFecha(DateTime.Now);
                    if (procesoLista != null && procesoLista.Any())
                    {
                        foreach (var item in procesoLista)
                        {
                            // A process code that matches neither case runs nothing, but its next
                            // execution date is still updated below.
                            switch((EnumProcesoFM)(int)item.CODPROCESO ) {
                                case EnumProcesoFM.CargaIndicadores:
                                    await procesoPrc.InsertarLogInformacion("Ejecución de procesos","Evaluando indicadores");
                                    await procesoPrc.CargarIndicadores(); 
                                    break;
                                case EnumProcesoFM.CargaAlertas:
                                    await procesoPrc.InsertarLogInformacion("Ejecución de procesos","Evaluando alertas");
                                    await procesoPrc.CargarAlertas();
                                    break;
                            }
                            await procesoPrc.ActualizarFechaProximaEjecucion(item.CODPROCESO);
                        }
                    }
                }
                // Reached only when no exception occurs, so a failed tick keeps the previous
                // interval.
                ConfigurarTiempoEspera(procesoPrc);
            }
            catch(Exception ex) 
            {
                await procesoPrc.InsertarLogError(ex);
            }
        }
    }

    private void Configurar() 
    {
        ConfigurarMotor();
        // A due time of TimeSpan.Zero makes the first tick run immediately. The period here is
        // always the initial 240 minutes.
        _timer = new Timer(EvaluarProcesos!, null, TimeSpan.Zero, TimeSpan.FromMinutes(_tiempoEspera));
    }

    private void ConfigurarMotor() 
    {
        Settings_M settings_M = new Settings_M();
        _configuration.Bind("Settings", settings_M);
        Settings_M_TO settings_M_TO = new Settings_M_TO();
        _configuration.Bind("SettingsTO", settings_M_TO);

        string? _host = _configuration.GetConnectionString("GeneralServidor");            
        string? _usuario = _configuration.GetConnectionString("GeneralUsuarioBD");
        string? _clave = _configuration.GetConnectionString("GeneralClave");
        // Both passwords are passed through Util.Desencriptar before being placed in a connection
        // string.
        _clave = Util.Desencriptar(_clave!);
        string? _hostFM = _configuration.GetConnectionString("FMServidor");            
        string? _usuarioFM = _configuration.GetConnectionString("FMUsuarioBD");
        string? _claveFM = _configuration.GetConnectionString("FMClave");
        _claveFM = Util.Desencriptar(_claveFM!);
        string _cadenaConexion = "Data Source=" + _host + ";" + "User Id=" + _usuario + ";Password=" + _clave;
        // Only the FM connection string is used by the context in this file. The general one is
        // stored on Motor for other code.
        string _cadenaConexionFM = "Data Source=" + _hostFM + ";" + "User Id=" + _usuarioFM + ";Password=" + _claveFM;
        var _usuario2 = "usuarioproceso";
        var motor = new FendaNo.BD.Motor(){
            Settings = settings_M,
            SettingsTO = settings_M_TO,
            Usuario = _usuario2,
            CadenaConexionFM = _cadenaConexionFM,
            CadenaConexionGeneral = _cadenaConexion
        };

        _motor = motor;
    }

    private void ConfigurarTiempoEspera(ProcesoPrc procesoPrc) 
    {
        var tiempoespera = procesoPrc.ObtenerTiempoEspera();
        // Non-positive values fall back to the default. For example, 0 or -5 gives 240, while 30
        // stays 30.
        tiempoespera = tiempoespera > 0 ? tiempoespera : 240;
        if(_tiempoEspera != tiempoespera) {
            // Both due time and period are reset, so after changing from 240 to 30 the next tick
            // comes 30 minutes after this call.
            _timer?.Change(TimeSpan.FromMinutes(tiempoespera), TimeSpan.FromMinutes(tiempoespera));
            _tiempoEspera = tiempoespera;
        }
    }

    public Task StopAsync(CancellationToken cancellationToken)
    {
        // An infinite due time stops future ticks, but a tick already running is not interrupted.
        _timer?.Change(Timeout.Infinite, 0);
        return Task.CompletedTask;
    }

    public void Dispose()
    {
        _timer?.Dispose();
    }
}
