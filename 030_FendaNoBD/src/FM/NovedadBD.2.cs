/*
 * Reads and updates affiliate and novelty records through the shared `_FMContexto` Entity
 * Framework context. Some methods build or deactivate affiliate records, others stamp a single
 * novelty row with a response text or an assigned user, and one returns a filtered, projected list
 * of novelties. Every update method loads tracked entities, changes them in memory and persists
 * them with one `SaveChangesAsync` call. `ObtenerNuevoAfiliado` only builds an object and leaves
 * adding it to the context to the caller.
 */
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Modelo.FM;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;

namespace FendaNo.BD.FM
{
    public partial class NovedadBD : BaseBD
    {


        /// <summary>
        /// Copies identity, contact, family and disability data from the beneficiary, but takes the
        /// affiliate type from the novelty. `CODTIPOAFILIADO.Value` throws if the novelty has no
        /// type. The result is marked active with today's affiliation date and is not attached to
        /// the context.
        /// </summary>
        public Afiliado_MFM ObtenerNuevoAfiliado(Afiliado_MFM afiliadoBen, Novedad_MFM novedad)
        {
            Afiliado_MFM afiliado = new Afiliado_MFM();
            afiliado.CODTIPOAFILIADO = novedad.CODTIPOAFILIADO.Value;
            afiliado.CODTIPODOCUMENTO = afiliadoBen.CODTIPODOCUMENTO;
            afiliado.NUMERODOCUMENTO = afiliadoBen.NUMERODOCUMENTO;
            afiliado.ACTIVO = "1";
            afiliado.FECHANACIMIENTO = afiliadoBen.FECHANACIMIENTO;
            afiliado.CODCIUDADNACIMIENTO = afiliadoBen.CODCIUDADNACIMIENTO;
            afiliado.CODPARENTESCO = afiliadoBen.CODPARENTESCO;
            afiliado.TELEFONO = afiliadoBen.TELEFONO;
            afiliado.CELULAR = afiliadoBen.CELULAR;
            afiliado.DIRECCION = afiliadoBen.DIRECCION;
            afiliado.GRUPOSANGUINEO = afiliadoBen.GRUPOSANGUINEO;
            afiliado.CODCIUDADRESIDENCIA = afiliadoBen.CODCIUDADRESIDENCIA;
            afiliado.EMAIL = afiliadoBen.EMAIL;
            afiliado.NOMBRE1 = afiliadoBen.NOMBRE1;
            afiliado.NOMBRE2 = afiliadoBen.NOMBRE2;
            afiliado.APELLIDO1 = afiliadoBen.APELLIDO1;
            afiliado.APELLIDO2 = afiliadoBen.APELLIDO2;
            afiliado.CODESTADOCIVIL = afiliadoBen.CODESTADOCIVIL;
            afiliado.CODSEXO = afiliadoBen.CODSEXO;
            afiliado.CODTIPODISCAPACIDAD = afiliadoBen.CODTIPODISCAPACIDAD;
            afiliado.CODGRADODISCAPACIDAD = afiliadoBen.CODGRADODISCAPACIDAD;
            afiliado.CODAFILIADOREF = afiliadoBen.CODAFILIADOREF;
            afiliado.FECHAAFILIACION = DateTime.Now;
            afiliado.CODENTIDAD = afiliadoBen.CODENTIDAD;

            return afiliado;
        }

        public async Task ActualizarNuevoAfiliado(string numDoc, decimal codTipoDoc, Novedad_MFM novedad)
        {
            // The code is wrapped in an anonymous object, so the query below can read it as
            // `afiliado.codAfiliado`.
            var afiliado = new { codAfiliado = await TraerCodAfiliado(numDoc, codTipoDoc) };

            // Matches the affiliate itself plus every record whose reference points at it.
            // Affiliate 10 and its dependents with `CODAFILIADOREF` 10 are all closed together.
            var arrayAfiliados = _FMContexto.Afiliado_MFM.Where(x => x.CODAFILIADO == afiliado.codAfiliado || x.CODAFILIADOREF == (decimal?)afiliado.codAfiliado).ToList();
            foreach (var x in arrayAfiliados)
            {
                x.ACTIVO = "0";
                x.ESPROTECCIONLABORAL = "N";
                x.FECHAFINPROTECCIONLAB = DateTime.Now;
            }
            // A single save persists the deactivation of the whole group at once.
            await _FMContexto.SaveChangesAsync();
        }

        public async Task ActualizarRespuestaValidacionNovedad(decimal codNovedad, string respuestaHosvital)
        {
            // Expects a novelty with this code to exist, since the result is dereferenced without
            // a null check.
            var novedad = _FMContexto.Novedad_MFM.Where(x => x.CODNOVEDAD == codNovedad).FirstOrDefault();
            novedad.RESPUESTAHOSVITAL = respuestaHosvital;
            await _FMContexto.SaveChangesAsync();
        }

        public async Task ActualizarUsuarioAsignado(decimal codNovedad, string sustanciador)
        {
            // Null and empty values are both rejected before any query runs, so an existing
            // assignment cannot be cleared through this method.
            if (String.IsNullOrEmpty(sustanciador))
                throw new System.ApplicationException("El valor del campo Sustanciador no puede ser vacio");

            var novedad = _FMContexto.Novedad_MFM.Where(x => x.CODNOVEDAD == codNovedad).FirstOrDefault();
            novedad.USUARIOASIGNADO = sustanciador;
            await _FMContexto.SaveChangesAsync();
        }

        public async Task<List<FendaNo.Modelo.FM.NovedadBeneficiarioFiltroItem>> ListadoNovedadesAfiliadoBeneficiarioGALBEDEXFiltro(
            FendaNo.Modelo.FM.NovedadBeneficiarioViewModel filtro,
            string usuarioAsignado)
        {
            // Only novelties whose affiliate type code is 2, 6 or 7 are considered.
            var arrayCodTipoAfiliado = new decimal[] { 2, 6, 7 };
            var resultado = _FMContexto.NovedadFiltro_MFM.Where(x => arrayCodTipoAfiliado.Contains(x.CODTIPOAFILIADO)); 

            resultado = resultado.Where(x => x.CODENTIDAD == filtro.Entidad);
            // Both date bounds are inclusive, and `Estado` must have a value or `.Value` throws.
            resultado = resultado.Where(x => x.FECHANOVEDAD.Value >= filtro.FechaNovedadDesde
                                        && x.FECHANOVEDAD.Value <= filtro.FechaNovedadHasta);
            resultado = resultado.Where(x => x.CODESTADONOVEDAD == filtro.Estado.Value);

            // A zero document type means the cotizante type filter is skipped, just as an empty
            // number skips the number filter below.
            if (filtro.TipoIdentificacionCotizante != 0)
                resultado = resultado.Where(x => x.CODTIPODOCAFILIADOCOTIZANTE == filtro.TipoIdentificacionCotizante);

            if (!String.IsNullOrEmpty(filtro.NumIdentificacionCotizante))
                resultado = resultado.Where(x => x.NUMERODOCUMENTOCOTIZANTE == filtro.NumIdentificacionCotizante);

            if (filtro.TipoIdentificacionAfiliado != 0)
            { 
                resultado = resultado.Where(x => x.CODTIPODOCUMENTO == filtro.TipoIdentificacionAfiliado);
            }

            if (!String.IsNullOrEmpty(filtro.NumIdentificacionAfiliado))
                resultado = resultado.Where(x => x.NUMERODOCUMENTO == filtro.NumIdentificacionAfiliado);


            // The literal "N/A" turns off the assigned-user filter, so every reviewer's novelties
            // are returned.
            if(usuarioAsignado != "N/A")
                resultado = resultado.Where(x => x.USUARIOASIGNADO == usuarioAsignado);

            // The projection is still a deferred query, and SQL runs only when `ToListAsync`
            // executes it.
            var questFiltro = resultado.Select(
                x =>
                 new FendaNo.Modelo.FM.NovedadBeneficiarioFiltroItem
                 {
                     Id = x.CODNOVEDAD,
                     TipoRadicado = x.TIPORADICADO,
                     NumeroSolicitud = x.NUMERORADICADO,
                     FechaSolicitud = x.FECHANOVEDAD,
                     TipoIdCotizante = x.TIPODOCCOTIZANTE,
                     NumIdCotizante = x.NUMERODOCUMENTOCOTIZANTE,
                     TipoIdAfiliado = x.TIPODOCUMENTO,
                     NumIdAfiliado = x.NUMERODOCUMENTO,
                     Estado = x.ESTADONOVEDAD,
                     Revisor = x.USUARIOASIGNADO,
                     Prioridad = x.PRIORIDAD,

                 });
            resultado = resultado.Where(x => x.CODSOLICITUDREGULARIZACIONAFP == null);
            var result = await questFiltro.ToListAsync();

            return result;
        }
    }
}
