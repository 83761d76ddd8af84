/*
 * Queries the entity context for pension work-order reversal rows and for single work-order
 * records. ObtenerPensionOTReverso builds one deferred LINQ query by cross-joining the prestation
 * view, two parameter rows and the beneficiary table. It then narrows that query with optional
 * filter criteria and runs it once with ToListAsync. The other methods each look up records by a
 * decimal code through the shared _contexto field and return null or an empty list when nothing
 * matches.
 */
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    public partial class PrestacionOTBD : BaseBD
    {
        /// <summary>
        /// Lista de filtros que seran utilizados en la opcion de reversos de orden de trabajo para pensión
        /// </summary>
        public async Task<IList<FiltroPensionOTReverso>> ObtenerPensionOTReverso(FiltroOTViewModel filtro, bool esCoordinador, List<decimal> estadosValidos)
        {
            // The four from clauses form a cross join restricted by the where clause. Every
            // returned row needs a state parameter in category EP-PRE-REVOTPEN matching the
            // prestation state, a parameter with CODALTERNO "SI" in category
            // OT_PRESTACION_EXIMIDA, and a matching beneficiary. If that second parameter row is
            // absent the result is empty, and if it appears twice each row repeats. A CodTipoDoc
            // of null or "0" applies no document-type filter.
            IQueryable<FiltroPensionOTReverso> resultados = from ps in _contexto.PrestacionesMedicasPE_VW
                                                            from e in _contexto.ParametrosGenerales_C
                                                            from f in _contexto.ParametrosGenerales_C
                                                            from b in _contexto.Beneficiario_MPE
                                                            let eximidoStr = ps.OTPRESTACIONEXIMIDA == 1 ? f.DESCRIPCION : e.DESCRIPCION
                                                            let rol = esCoordinador ? ("Coordinador").ToLower() : ("Gerente").ToLower()
                                                            where e.CODALTERNO == ps.ESTADOPRESTACION && e.CATEGORIAPARAMETRO == "EP-PRE-REVOTPEN"
                                                            && f.CODALTERNO == "SI" && f.CATEGORIAPARAMETRO == "OT_PRESTACION_EXIMIDA"
                                                            && b.CODBENEFICIARIO == ps.IDBENEFICIARIO
                                                            && estadosValidos.Contains(ps.ESTADOPRESTACION)
                                                            select new FiltroPensionOTReverso
                                                            {
                                                                CodPrestacion = ps.CODICODIGO,
                                                                CodOrdenTrabajo = ps.CODORDENTRABAJO,
                                                                TipoDocumento = b.CODTIPODOC,
                                                                NumeroDocumento = b.NRODOCUMENTO,
                                                                NombreCompletoBeneficiario = (b.NOM1BENEFICIARIO +(" ") + (b.NOM2BENEFICIARIO == null ? (" ") : b.NOM2BENEFICIARIO)  + (" ") + b.APE1BENEFICIARIO + (" ") + (b.APE2BENEFICIARIO == null ? (" ") : b.APE2BENEFICIARIO)),
                                                                Modalidad = ps.NOMBREMODALIDAD,
                                                                Estado = ps.NOMBREESTADOPRESTACION,
                                                                FechaConcepto = ps.FECHAOTCONCEPTO,
                                                                FechaEjecucion = ps.FECHAEJECUCION,
                                                                Oficina = ps.NOMBREOFICINA,
                                                                CodigoServicio = ps.CODIGOSERVICIO,
                                                                Eximido = eximidoStr,
                                                                Prioridad = ps.OTPRESTACIONPRIORIDAD,
                                                                Metodo = ps.METODOASIGNACION,
                                                                Rol = rol
                                                            };

            //Filtrado de informacion
            if (filtro.CodTipoDoc != null && filtro.CodTipoDoc != "0")
                resultados = resultados.Where(p => p.TipoDocumento == filtro.CodTipoDoc);

            // Each criterion that is set adds another Where, so the criteria combine with AND, and
            // nothing runs against the database until ToListAsync.
            if (!String.IsNullOrEmpty(filtro.NumeroDocumento))
                resultados = resultados.Where(p => p.NumeroDocumento == filtro.NumeroDocumento);

            // A zero or negative code leaves this criterion unapplied.
            if (filtro.CodPrestacion > 0)
                resultados = resultados.Where(p => p.CodPrestacion == filtro.CodPrestacion);

            if (filtro.CodOrdenTrabajo > 0)
                resultados = resultados.Where(p => p.CodOrdenTrabajo == filtro.CodOrdenTrabajo);

            // This is exact equality, so the text must match the concatenated name including its
            // spacing.
            if (!String.IsNullOrEmpty(filtro.NombreCompleto))
               resultados = resultados.Where(p => p.NombreCompletoBeneficiario == filtro.NombreCompleto);

            return await resultados.ToListAsync();
        }

        /// <summary>
        /// Returns the row whose CODPRESTACIONOTBENEFICIARIO equals the argument, or null when none
        /// does.
        /// </summary>
        public async Task<PrestacionOTBeneficiario_MPE> ObtenerPrestacionOT_MPE(decimal codBeneficiario)
        {
            return await _contexto.PrestacionOTBeneficiario_MPE.Where(ab => ab.CODPRESTACIONOTBENEFICIARIO == codBeneficiario).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Returns every row whose CODPRESTACIONOTENCABEZADO equals codPrestacion, or an empty
        /// list.
        /// </summary>
        public async Task<List<PrestacionOTBeneficiario_L>> ObtenerPrestacionBenefOT_L(decimal codPrestacion)
        {
            return await _contexto.PrestacionOTBeneficiario_L.Where(ab => ab.CODPRESTACIONOTENCABEZADO == codPrestacion).ToListAsync();
        }

        /// <summary>
        /// Finds the header by its code, follows IDORDENTRABAJO to the work order and its
        /// IDBENEFICIARIO to the beneficiary, and copies the document data into the result. If the
        /// work order or beneficiary is missing, the joins drop the row and null is returned even
        /// though the header exists.
        /// </summary>
        public async Task<RespuestaOTEncabezado> ObtenerEncabezado(decimal codPrestacion)
        {
            return await (from ab in _contexto.PrestacionOTEncabezado_MPE
                         let encabezado = ab.CODPRESTACIONOTENCABEZADO
                         where encabezado == codPrestacion
                         from ba in _contexto.OrdenTrabajo_MPE
                         where ba.CODORDENTRABAJO == ab.IDORDENTRABAJO
                         let beneficiario = ba.IDBENEFICIARIO
                         from de in _contexto.Beneficiario_MPE
                         where de.CODBENEFICIARIO == beneficiario
                         select new RespuestaOTEncabezado
                         {
                             CODPRESTACIONOTENCABEZADO = ab.CODPRESTACIONOTENCABEZADO,
                             IDORDENTRABAJO = ab.IDORDENTRABAJO,
                             IDBENEFICIARIO = de.CODBENEFICIARIO,
                             CODTIPODOC = de.CODTIPODOC,
                             NRODOCUMENTO = de.NRODOCUMENTO,
                             IDPRESTACION = ab.IDPRESTACION
                         }).FirstOrDefaultAsync();
        }
    }
}
