/*
 * Reads an entity and a connection record asynchronously; each call creates its own EntidadBD from
 * the motor and returns its result unchanged.
 */
using FendaNo.BD.PE;
using FendaNo.Modelo;
using System;
using System.Threading.Tasks;

namespace FendaNo.Proceso.PE
{
    public class EntidadPrc : BasePrc
    {

      public EntidadPrc(BD.Motor motor)
        : base(motor)
        {
               
        }

        public async Task<Modelo.PE.Entidad_MH> SeleccionarEntidadAsync(decimal codEntidad)
        {
            EntidadBD entidadBD = new EntidadBD(Motor);
            Modelo.PE.Entidad_MH model = await entidadBD.SeleccionarEntidadAsync(codEntidad);
            return model;
        }

        /// <summary>
        /// The connection is looked up by a text code, while the entity uses a decimal one.
        /// </summary>
        public async Task<Modelo.PE.Conexion_MH> SeleccionarConexionAsync(string codConexion)
        {
            EntidadBD entidadBD = new EntidadBD(Motor);
            Modelo.PE.Conexion_MH conexion = await entidadBD.SeleccionarConexionAsync(codConexion);
            return conexion;
        }
    }
}
