/*
 * Reads and maintains pension benefit records through two Entity Framework contexts that are built
 * on the shared Motor and released together in Dispose. Most methods are single-row lookups by
 * code on the main context, and some can run on a context the caller passes in.
 * CargarFiltroValidacionDocumental builds a parameterized SQL query over a view from optional
 * filter fields. ResetearCuotasPartes copies a benefit's share rows into a history table, deletes
 * them and clears the request link, all inside one transaction.
 */
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.PE.Modelo;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System;
using System.Data.Entity;
using System.Linq.Expressions;
using EvbeLio.PE.BD.Contexto;
using System.Linq.Dynamic.Core;
using LinqKit;
using EvbeLio.FM.Modelo;
using EvbeLio.PP.Modelo;
using EvbeLio.CL.Modelo;
using EvbeLio.HG.Modelo;
using EVROLIN.HG.Comun;
using FendaNo.Modelo.PE;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;
using FiltroPensionItem = EvbeLio.PE.Modelo.FiltroPensionItem;
using SubTipoPension_MPE = EvbeLio.PE.Modelo.SubTipoPension_MPE;


namespace EvbeLio.PE.BD
{
    public partial class PrestacionPensionBD : BaseBD
    {
        /// <summary>
        /// Main context; it is shared by every lookup and by the transaction in
        /// ResetearCuotasPartes.
        /// </summary>
        private PEPrestacionContexto _contexto;
        private HistoriaLabConsolidadaContexto _historiaLabConsolidadaContexto;       

        public PrestacionPensionBD(Motor MotorBD)
            : base(MotorBD)
        {
            _contexto = new PEPrestacionContexto(this.Motor);
            _historiaLabConsolidadaContexto = new HistoriaLabConsolidadaContexto(this.Motor);
        }

        /// <summary>
        /// The contexts are disposed only on the disposing path, but both references are set to
        /// null on either path, so the instance cannot be used afterwards.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _contexto.Dispose();
                _historiaLabConsolidadaContexto.Dispose();
            }
            _contexto = null;
            _historiaLabConsolidadaContexto = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Metodo para seleccionar Prestacion
        /// </summary>        
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public Prestacion_MPE SeleccionarPrestacion(decimal codPrestacion, PEPrestacionContexto contexto = null)
        {
            // A null context falls back to the shared one, which lets a caller run this read on a
            // context of its own, such as one with an open transaction.
            if (contexto == null)
                contexto = _contexto;

            // Returns null when no row has this code.
            return contexto.Prestacion_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        /// <summary>
        /// Metodo para seleccionar Prestacion Pension
        /// </summary>        
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public PrestacionPension_MPE SeleccionarPrestacionPension(decimal codPrestacion, PEPrestacionContexto contexto = null )
        {
            if (contexto == null)
                contexto = _contexto;

            return contexto.PrestacionPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        public Entidad_MH SeleccionarEntidad(decimal codEntidad)
        {
            return _contexto.Entidad_MH.FirstOrDefault(x => x.CODENTIDAD == codEntidad);
        }

        /// <summary>
        /// Metodo para seleccionar Prestacion Info
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public PrestacionInfo_MPE SeleccionarPrestacionInfo(decimal codPrestacion)
        {
            return _contexto.PrestacionInfo_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        /// <summary>
        /// Metodo para seleccionar Prestacion Info
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <returns></returns>
        public PrestacionInfo_MPE SeleccionarPrestacionInfoXEmpleado(decimal codEmpleado)
        {
            // Rows are sorted by descending benefit code before the employee filter, so the result
            // is the employee's highest-coded row, or null if there is none.
            return _contexto.PrestacionInfo_MPE.OrderByDescending(o => o.CODPRESTACION).FirstOrDefault(s => s.CODEMPLEADO == codEmpleado);
        }
        
        public List<PrestacionPension_MPE> SeleccionarPrestacionXEmpleado(decimal codEmpleado)
        {
            // The inner join keeps only benefits that have a pension row. The employee is matched
            // on the benefit side, but only the pension rows are returned.
            var result = _contexto.Prestacion_MPE.Join(_contexto.PrestacionPension_MPE, pe => pe.CODPRESTACION, pp => pp.CODPRESTACION, (pe, pp) => new { pe, pp })
                            .Where(x=>x.pe.CODEMPLEADO == codEmpleado)
                            .Select( y => y.pp)
                            .ToList();
            return result;
        }


        /// <summary>
        /// Metodo para seleccionar Tipo Pension
        /// </summary>
        /// <param name="codTipoPension"></param>
        /// <returns></returns>
        public TipoPension_MPE SeleccionarTipoPension(decimal codTipoPension)
        {
            return _contexto.TipoPension_MPE.FirstOrDefault(x => x.CODTIPOPENSION == codTipoPension);
        }

        /// <summary>
        /// Metodo para seleccionar Sub Tipo Pension
        /// </summary>
        /// <param name="codSubTipoPension"></param>
        /// <returns></returns>
        public SubTipoPension_MPE SeleccionarSubTipoPension(decimal codSubTipoPension)
        {
            return _contexto.SubTipoPension_MPE.FirstOrDefault(x => x.CODSUBTIPOPENSION == codSubTipoPension);
        }

        /// <summary>
        /// Metodo para seleccionar Tipo Tramite Pension
        /// </summary>
        /// <param name="codTipoTramitePension"></param>
        /// <returns></returns>
        public TipoTramitePension_MPE SeleccionarTipoTramite(decimal codTipoTramitePension)
        {
            return _contexto.TipoTramitePension_MPE.FirstOrDefault(x => x.CODTIPOTRAMITEPENSION == codTipoTramitePension);
        }

        /// <summary>
        /// Every condition is added only when its filter value is present, and the connection's
        /// entity is always required. Each value is passed through Motor.CrearParamEF together with
        /// listaParms. Its return is spliced into the text, and the collected list is later passed
        /// as the query parameters.
        /// </summary>
        public List<FiltroPensionItem> CargarFiltroValidacionDocumental(FiltroPensionViewModel filtro, bool validarUsuario, string estadosValidos)
        {
            var listaParms = new List<object>();
            string query = "SELECT * FROM FILTROPENSIONVALDOCUMENTOS_VPE FVD WHERE FVD.CODCONEXION = " + Motor.CrearParamEF(listaParms, Motor.Certificado.Entidad);
            // When validarUsuario is true, only rows assigned to the current certificate user are
            // returned.
            if (validarUsuario)
                query += " AND FVD.USUARIODOCUMENTOS = " + Motor.CrearParamEF(listaParms, Motor.Certificado.Usuario);
            if (filtro.CodSolicitante.HasValue)
                query += " AND FVD.CODSOLICITANTE = " + Motor.CrearParamEF(listaParms, filtro.CodSolicitante.Value);
            if (filtro.CodEmpleado.HasValue)
                query += " AND FVD.CODEMPLEADO = " + Motor.CrearParamEF(listaParms, filtro.CodEmpleado.Value);
            // estadosValidos is appended verbatim right after the column name, so it must carry
            // its own operator and values. It is not parameterized.
            if (!String.IsNullOrWhiteSpace(estadosValidos))
                query += " AND FVD.CODESTADOPRESTACIONPENSION " + estadosValidos;

            // This can combine with the estadosValidos condition, and both must then hold.
            if (filtro.CodEstadoSolicitud.HasValue)
                query += " AND FVD.CODESTADOPRESTACIONPENSION = " + Motor.CrearParamEF(listaParms, filtro.CodEstadoSolicitud.Value);
            // A one-sided date range is completed, and the filter object passed in is modified, so
            // the caller sees the filled date. If only the start is set and the current year is Y,
            // the end becomes 31 December of Y+1.
            if (filtro.FechaIniSolicitud.HasValue)
            {
                if (!filtro.FechaFinSolicitud.HasValue)
                    filtro.FechaFinSolicitud = new DateTime(DateTime.Now.Year+1, 12, 31);
                query += " AND FVD.FECHASOLICITUD BETWEEN " + Motor.CrearParamEF(listaParms, filtro.FechaIniSolicitud.Value) + " AND " + Motor.CrearParamEF(listaParms, filtro.FechaFinSolicitud.Value);
            }
            else if(filtro.FechaFinSolicitud.HasValue)
            {
                // If only the end is set, the start becomes 1 January of Y-1, where Y is the
                // current year.
                filtro.FechaIniSolicitud = new DateTime(DateTime.Now.Year-1, 1, 1);
                query += " AND FVD.FECHASOLICITUD BETWEEN " + Motor.CrearParamEF(listaParms, filtro.FechaIniSolicitud.Value) + " AND " + Motor.CrearParamEF(listaParms, filtro.FechaFinSolicitud.Value);
            }
            if (filtro.CodTipoSolicitante.HasValue)
                query += " AND FVD.CODTIPOSOLICITANTE = " + Motor.CrearParamEF(listaParms, filtro.CodTipoSolicitante.Value);
            if (filtro.CodTipoPension.HasValue)
                query += " AND FVD.CODTIPOPENSION = " + Motor.CrearParamEF(listaParms, filtro.CodTipoPension.Value);

            query += " ORDER BY FECHASOLICITUD";
            // The view's columns are mapped by name onto FiltroPensionItem.
            var result = _contexto.Database.SqlQuery<FiltroPensionItem>(query, listaParms.ToArray()).ToList();

            return result;
        }

        public void ResetearCuotasPartes(decimal codPrestacion)
        {
            // If any step throws before Commit, disposing the transaction without committing rolls
            // back the history inserts, the deletions and the link reset together.
            using (DbContextTransaction scope = _contexto.Database.BeginTransaction())
            {
                List<CuotasPartesPension_MPE> lista = _contexto.CuotasPartesPension_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();
                // The history copy is made before the removal, so the deleted rows are preserved.
                // It uses the same context, so its saves are part of this transaction.
                GuardarCuotasPartesHistorico(lista);
                _contexto.CuotasPartesPension_MPE.RemoveRange(lista);
                _contexto.SaveChanges();

                var prestPension = _contexto.PrestacionPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
                if (prestPension != null)
                {
                    // The request link is cleared after the shares are removed. If no pension row
                    // exists, only the deletion is committed.
                    prestPension.CODPETICIONCP = null;
                    _contexto.SaveChanges();
                }

                // todo se realizo con exito ---> aplica cambios
                scope.Commit();
            }
        }
        
        /// <summary>
        /// Inserts one history row per share and saves after each one. An empty list saves nothing.
        /// </summary>
        public void GuardarCuotasPartesHistorico(List<CuotasPartesPension_MPE> lista)
        {
            foreach (var cuotaParte in lista)
            {
                // Every field is copied except the key, which comes from
                // ObtenerConsecutivoCuotaParteHistorico for each row.
                CuotasPartesPension_H_MPE cpHistorico = new CuotasPartesPension_H_MPE()
                {
                    CODCUOTASPARTESPENSION = ObtenerConsecutivoCuotaParteHistorico(),
                    CODFONDO = cuotaParte.CODFONDO,
                    CODPRESTACION = cuotaParte.CODPRESTACION,
                    ESTADO = cuotaParte.ESTADO,
                    METODOENVIO = cuotaParte.METODOENVIO,
                    FECHAENTREGA = cuotaParte.FECHAENTREGA,
                    RADICADO = cuotaParte.RADICADO,
                    FECHARADICADO = cuotaParte.FECHARADICADO,
                    OBSERVACION = cuotaParte.OBSERVACION,
                    SOPORTENOMBRE = cuotaParte.SOPORTENOMBRE,
                    SOPORTENOMBREORIGINAL = cuotaParte.SOPORTENOMBREORIGINAL,
                    SOPORTERUTA = cuotaParte.SOPORTERUTA
                };
                _contexto.CuotasPartesPension_H_MPE.Add(cpHistorico);
                _contexto.SaveChanges();
            }
        }
    }
}
