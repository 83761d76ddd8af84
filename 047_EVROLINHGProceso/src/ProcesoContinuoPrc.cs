/*
 * Runs continuous processes as plugins. A stored assembly and class name are resolved to a DLL
 * beside the application or in its bin folder. The class is created through reflection with a
 * Motor as the only constructor argument, and its Ejecutar is called. EjecutarYActualizar stamps
 * the start, runs the plugin and stamps the end, storing any exception as an error row instead of
 * rethrowing. Ejecutar looks the process up by code, runs it against a general-schema Motor and
 * lets exceptions reach the caller. Every method shares the ProcesoContinuoBD created in the
 * constructor, which Dispose releases.
 */
using EVROLIN.HG.BD;
using EvbeLio.HG.Modelo;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace EVROLIN.HG.Proceso
{
    public class ProcesoContinuoPrc : BasePrc
    {
        private ProcesoContinuoBD _procesoContinuoBD;

        public ProcesoContinuoPrc(Motor MotorBD): base(MotorBD)
        {
            _procesoContinuoBD = new ProcesoContinuoBD(Motor);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _procesoContinuoBD.Dispose();
            }
            _procesoContinuoBD = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// The DLL must be named after ensamblado and hold a type named ensamblado plus "." plus
        /// clase; for example, ensamblado "X" and clase "Y" load X.dll and type X.Y. The type needs
        /// a public constructor taking one Motor and must implement IProcesoContinuo, otherwise
        /// Activator or the cast throws.
        /// </summary>
        private IProcesoContinuo ObtenerInstanciaProceso(string ensamblado, string clase, Motor motor)
        {
            // Cargo el ensamblado en forma de plugin. Todo ensamblado tiene el mismo namespace con el mismo nombre del ensamblado
            string sBasePath = AppDomain.CurrentDomain.BaseDirectory;
            string sPath = sBasePath + Path.DirectorySeparatorChar;
            if (!File.Exists(sPath + ensamblado + ".dll")) throw new ApplicationException("No se puede encontrar el ensamblado " + ensamblado + " en " + sPath);

            Assembly GenericAssembly = Assembly.LoadFrom(sPath + ensamblado + ".dll");
            Type HandlerType = GenericAssembly.GetType(ensamblado + "." + clase);
            object[] ArgumentosConstructor = new object[] { motor };

            IProcesoContinuo ObjetoProceso = (IProcesoContinuo)Activator.CreateInstance(HandlerType, ArgumentosConstructor);
            return ObjetoProceso;
        }

        /// <summary>
        /// Uses the same loading rule but looks in a subfolder of the base directory; Path.Combine
        /// adds the separators, so folder "bin" gives the base directory, then bin, then
        /// ensamblado.dll.
        /// </summary>
        private IProcesoContinuo ObtenerInstanciaProcesoFolder(string folder, string ensamblado, string clase, Motor motor)
        {
            // Cargo el ensamblado en forma de plugin. Todo ensamblado tiene el mismo namespace con el mismo nombre del ensamblado
            string dllPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder, ensamblado + ".dll");
            if (!File.Exists(dllPath)) throw new ApplicationException("No se puede encontrar el ensamblado " + dllPath);

            Assembly GenericAssembly = Assembly.LoadFrom(dllPath);
            Type HandlerType = GenericAssembly.GetType(ensamblado + "." + clase);
            object[] ArgumentosConstructor = new object[] { motor };

            IProcesoContinuo ObjetoProceso = (IProcesoContinuo)Activator.CreateInstance(HandlerType, ArgumentosConstructor);
            return ObjetoProceso;
        }

        public void EjecutarYActualizar(decimal codProcesoContinuo, string ensamblado, string clase, Motor motor)
        {
            // The steps run in a fixed order: start stamp, plugin run, end stamp. The start update
            // is inside the try as well, so a failure at any step skips the end stamp, goes only
            // to InsertarError and is never seen by the caller.
            try
            {
                // Actualiza la fecha de inicio del proceso
                ActualizarPreProceso(codProcesoContinuo);

                // Ejecuta el proceso
                IProcesoContinuo procesoObjeto = ObtenerInstanciaProceso(ensamblado, clase, motor);
                procesoObjeto.Ejecutar();

                // Actualiza la fecha de fin del proceso
                ActualizarFechasProceso(codProcesoContinuo);
            }
            catch (Exception e)
            {
                string mensajeError = UtilHGPrc.ObtenerCadenaMensajeException(e);
                // Only the first 50 characters of the class name are stored; a 63-character name
                // keeps characters 0 to 49, and shorter names pass unchanged.
                string claseTruncada = clase.Length <= 50 ? clase : clase.Substring(0, 50);
                _procesoContinuoBD.InsertarError(codProcesoContinuo, mensajeError, claseTruncada, null, null);
            }
        }

        public List<ProcesoContinuo_MH> SeleccionarParaEjecutarLista(string activo = "S")
        {
            // A null result from the data layer becomes an empty list, so callers can always
            // iterate; rows come back sorted by CODPROCESOCONTINUO ascending.
            List<ProcesoContinuo_MH> ltsProcesos = _procesoContinuoBD.SeleccionarParaEjecutarLista() ?? new List<ProcesoContinuo_MH>();
            return ltsProcesos.OrderBy(x => x.CODPROCESOCONTINUO).ToList();
        }

        public void ActualizarPreProceso(decimal codProcesoContinuo)
        {
            _procesoContinuoBD.ActualizarPreProceso(codProcesoContinuo);
        }

        public void ActualizarFechasProceso(decimal codProcesoContinuo)
        {
            _procesoContinuoBD.ActualizarFechasProceso(codProcesoContinuo);
        }

        public void CargarFiltro(ProcesoContinuoFiltro_M modelo)
        {
            modelo.FiltroLista = _procesoContinuoBD.CargarFiltro(modelo);
        }

        /// <summary>
        /// Unlike EjecutarYActualizar, this writes no start date and catches nothing, so a failing
        /// plugin leaves the end date unchanged and the exception propagates.
        /// </summary>
        public void Ejecutar(decimal codProcesoContinuo)
        {
            // Obtiene el proceso sin ejecutar
            var proceso = _procesoContinuoBD.Seleccionar(codProcesoContinuo);
            if (proceso == null)
            {
                throw new ApplicationException(string.Format("No se encontró ningún proceso continuo con identificador {0}", codProcesoContinuo));
            }

            // The plugin receives a Motor for the general schema rather than this instance's
            // Motor, and the DLL is searched in the bin subfolder.
            var motorGeneral = ObtenerMotorGeneral(Motor);
            IProcesoContinuo procesoObjeto = ObtenerInstanciaProcesoFolder("bin", proceso.ENSAMBLADO, proceso.CLASE, motorGeneral);
            procesoObjeto.Ejecutar();
			ActualizarFechasProceso(codProcesoContinuo);
        }

        //Este método se crea por el requerimiento de actualizar los datos en el esquema humano.
        public static Motor ObtenerMotorGeneral(Motor motor)
        {
            // The CONEXION_GEN setting names a connection record that ConexionBD loads. The stored
            // password is decrypted, and TIPOBD and PROVEEDORBD are converted to the enums
            // Certificado expects. Any failure, including the two ApplicationExceptions thrown
            // here, is rethrown with an "Error estableciendo la conexión" prefix that keeps only
            // the original message.
            try
            {
                string conexion = motor.LeerConfiguracion2("CONEXION_GEN", "");
                if (string.IsNullOrWhiteSpace(conexion)) throw new ApplicationException("No fue posible cargar la conexión del esquema general");

                using (ConexionBD oCn = new ConexionBD(motor))
                {
                    // Conexión destino: OPERACION
                    Conexion_MH ConexionBP = oCn.SeleccionarConexion(conexion);
                    if (ConexionBP == null) throw new ApplicationException("No fue posible cargar la conexión del esquema general");

                    string llave = "<llave-cifrado>";
                    string usuario = ConexionBP.USUARIOBD;
                    string clave = ConexionBP.CLAVEBD;
                    clave = SeguridadBD.Desencriptar(clave, llave);

                    string cadena = ConexionBP.CADENACONEXION;
                    int iPrtBD = Convert.ToInt32(ConexionBP.TIPOBD);
                    int iPvrBD = Convert.ToInt32(ConexionBP.PROVEEDORBD);

                    Certificado oCertificadoBD = new Certificado(usuario, clave, cadena, (EnumProveedorBD)iPvrBD, (EnumTipoBD)iPrtBD, conexion, string.Empty, string.Empty, string.Empty, 1m);

                    var motorPensionados = new Motor(oCertificadoBD);
                    // The new Motor carries the same user name as the caller's.
                    motorPensionados.Certificado.Usuario = motor.Certificado.Usuario;

                    return motorPensionados;
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error estableciendo la conexión: " + ex.Message);
            }
        }
    }
}
