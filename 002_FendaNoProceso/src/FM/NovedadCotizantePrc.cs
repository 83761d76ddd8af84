/*
 * Resolves the database connection for an entity and loads filtered contributor novelty items.
 * Every query is delegated to a NovedadCotizanteBD built from the same motor handed to the base
 * class.
 */
using FendaNo.BD.FM;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FendaNo.Proceso.FM
{
    public class NovedadCotizantePrc : BasePrc
    {
        private readonly NovedadCotizanteBD _novedadCotizanteBD;

        public NovedadCotizantePrc(FendaNo.BD.Motor motor) : base(motor)
        {
            _novedadCotizanteBD = new NovedadCotizanteBD(motor);
        }

        public async Task<Conexion_MH> SeleccionarConexionAsync(string codConexion)
        {
            return await _novedadCotizanteBD.SeleccionarConexionAsync(codConexion);
        }

        public async Task<Entidad_MH> SeleccionarEntidadAsync(decimal codEntidad)
        {
            return await _novedadCotizanteBD.SeleccionarEntidadAsync(codEntidad);
        }

        /// <summary>
        /// Chains two lookups. It first loads the entity by its code, then loads the connection
        /// named by that entity's CODCONEXION.
        /// </summary>
        public async Task<Conexion_MH> ObtenerConexionAsync(decimal codEntidad)
        {
            Entidad_MH entidad = await SeleccionarEntidadAsync(codEntidad);
            Conexion_MH conexion = await SeleccionarConexionAsync(entidad.CODCONEXION);
            // A missing connection is raised as an ApplicationException instead of being returned
            // as null. Callers therefore get either a usable connection or an exception.
            if (conexion == null) throw new ApplicationException("Error obteniendo la cadena de conexión de la entidad");
            return conexion;
        }

        public async Task<List<NovCotizanteItem>> CargarFiltroAsync(NovedadCotizanteFiltroViewModel filtro)
        {
            return await _novedadCotizanteBD.CargarFiltroAsync(filtro);
        }
    }
}
