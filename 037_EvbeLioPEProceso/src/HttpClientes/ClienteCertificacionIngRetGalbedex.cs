/*
 * Calls an HTTP service for any input and output type, choosing the connection from the first
 * entity marked to use the API. ConexionApi opens a PrestacionEconomicaPrc on the given Motor,
 * finds that entity, reads the route from configuration, loads the entity's connection and passes
 * route, model and connection to ClienteHttpPrestaciones, returning its result.
 */
using Newtonsoft.Json;
using EVROLIN.HG.BD;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using System;
using System.Linq;
using FendaNo.Modelo.PE;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;

namespace EvbeLio.PE.Proceso.HttpClientes
{
    /// <summary>
    /// The member name, through ToString, is the configuration key read for the route, so renaming
    /// it changes the key.
    /// </summary>
    public enum EnumConfiguracionCIRDorlenex
    {
        CIR_API_CONSULTA
    }
    public class ClienteCertificacionIngRetGalbedex
    {
        /// <summary>
        /// Metodos para usar en las rutinas, E.G. nueva se cambia la fuente de certificacion de SQL a API
        /// </summary>
        /// <param name="motor"></param>
        /// <param name="modelo"></param>
        /// <param name="configuracion"></param>
        /// <returns></returns>
        /// <exception cref="ApplicationException"></exception>
        public static TSalida ConexionApi<TSalida, TEntrada>(Motor motor, TEntrada modelo, EnumConfiguracionCIRDorlenex configuracion)
        {
            TSalida salida = default;
            Entidad_MH entidad;
            String ruta;
            Conexion_MH misConexiones;
            using (var bd = new PrestacionEconomicaPrc(motor))
            {
                // Only the first entity with USARAPI equal to "S" is used; with none, the
                // exception stops the call before any route or connection is read.
                entidad = bd.SeleccionarEntidadLista().FirstOrDefault(x => x.USARAPI == "S");
                if (entidad == null) throw new ApplicationException("No se encontró entidad para usar API");
                // An absent key gives an empty route, which is still passed on.
                ruta = motor.LeerConfiguracion2(configuracion.ToString(), "");
                misConexiones = bd.SeleccionarConexion(entidad.CODCONEXION);
                salida = bd.ClienteHttpPrestaciones<TSalida, TEntrada>(ruta, modelo, misConexiones);

            }
            return salida;
        }
    }
}
