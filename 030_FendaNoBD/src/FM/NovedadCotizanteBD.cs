/*
 * Reads connection and entity records from the PE context by their key, each returning the first
 * match or null. It also builds a fixed one-item list of contributor novelty rows for a filter
 * request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.BD.Contexto;
using Dapper;
using System.Data.SqlClient;
using static Dapper.SqlMapper;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using System.Security.Cryptography;

namespace FendaNo.BD.FM
{
    public class NovedadCotizanteBD : BaseBD
    {
        private readonly PEContexto _contexto;
        public NovedadCotizanteBD(Motor motor) : base(motor)
        {
            // Keeps the PE context from the same motor that is passed to the base, so both lookups
            // below query it.
            _contexto = motor.PEContexto;
        }

        //Seleccionar Conexion MH
        public async Task<Conexion_MH> SeleccionarConexionAsync(string codConexion)
        {
            // Matches CODCONEXION exactly, giving null when no row has that code.
            return await _contexto.Conexion_MH.FirstOrDefaultAsync(x => x.CODCONEXION == codConexion);
        }
        public async Task<Entidad_MH> SeleccionarEntidadAsync(decimal codEntidad)
        {
            return await _contexto.Entidad_MH.FirstOrDefaultAsync(x => x.CODENTIDAD == codEntidad);
        }

        public async Task<List<NovCotizanteItem>> CargarFiltroAsync(NovedadCotizanteFiltroViewModel Filtro)
        {
          
            // Each call builds a new list whose single item has all three dates set to the local
            // time of the call.
            List<NovCotizanteItem> novcotizanteitem = new List<NovCotizanteItem>
             {
                new NovCotizanteItem {CodEntidad = 1, Entidad = "Galbedex",Departamento_ET="Santander",MunicipioCertificado_ET="Piedecuesta",Documento="10000001",Nombre ="Carlos Ruiz Mora",FechaFin = DateTime.Now, FechaInicio = DateTime.Now, FechaActoAdministrativo = DateTime.Now,CodTipoNovCotizante=2,TipoNovCotizante="Licencia por enfermedad no profesional",NombreNovedad="Prueba",NumeroActoAdministrativo="1",NumeroDias=5}
             };
            return novcotizanteitem;
        }


    }



}
