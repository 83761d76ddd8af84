/*
 * Queries entity and connection catalogue rows from the PE context. Entities have a filtered
 * overload that drops rows flagged "S" for being ignored when consolidating, and an unfiltered
 * one.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.BD.PE
{
    public class OperacionesMultientidadBD : BaseBD
    {
        private readonly PEContexto _PEContexto;
        public OperacionesMultientidadBD(Motor motor) : base(motor)
        {
            _PEContexto = motor.PEContexto;
        }

        /// <summary>
        /// A null, zero or negative codEntidad selects every entity not flagged "S". A positive one
        /// narrows to that code, giving an empty list if the code is absent or flagged.
        /// </summary>
        public List<Entidad_MH> SeleccionarEntidades(decimal? codEntidad)
        {
            if (codEntidad != null && codEntidad > 0)
            {
                return _PEContexto.Entidad_MH.Where(x => x.CODENTIDAD == codEntidad && x.IGNORARALCONSOLIDAR != "S").ToList();
            }
            else return _PEContexto.Entidad_MH.Where(x => x.IGNORARALCONSOLIDAR != "S").ToList();

        }

        /// <summary>
        /// Unlike the overload above, this one also includes entities flagged to be ignored.
        /// </summary>
        public List<Entidad_MH> SeleccionarEntidades()
        {
            return _PEContexto.Entidad_MH.ToList();
        }

        /// <summary>
        /// Returns null when no connection has that code.
        /// </summary>
        public Conexion_MH SeleccionarConexion(string codConexion)
        {
            return _PEContexto.Conexion_MH.Where(x => x.CODCONEXION == codConexion).FirstOrDefault();
        }

        public List<Conexion_MH> SeleccionarConexiones()
        {
            return _PEContexto.Conexion_MH.ToList();
        }
    }
}
