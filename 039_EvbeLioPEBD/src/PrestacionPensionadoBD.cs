/*
 * Reads and updates pension-benefit requests and the pensioner data around them, through two
 * Entity Framework contexts. One context covers pensioner tables: employee, pension, link, bank
 * account and representative. The other covers the benefit-request tables and views. Single-row
 * lookups use FirstOrDefault, and depending on the method either throw an ApplicationException
 * with a Spanish message or return null. Updates load the tracked row, copy fields onto it and
 * call SaveChanges at once, so each call persists on its own. The listing methods in the Capital
 * region share one composable base query, add optional filters to it, and materialize it through
 * one mapping helper.
 */
using LinqKit;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.Pensionado;
using Pension_MPP = EvbeLio.PP.Modelo.Pension_MPP;
using VinculacionDet_MPP = EvbeLio.PP.Modelo.VinculacionDet_MPP;
using Vinculacion_MPP = EvbeLio.PP.Modelo.Vinculacion_MPP;
using PrestacionLiquidacionDet_M = FendaNo.Modelo.PE.PrestacionLiquidacionDet_M;

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// Both contexts are created once in the constructor and live as long as the instance. Entities
    /// they track therefore stay cached across calls made on the same object.
    /// </summary>
    public class PrestacionPensionadoBD : EVROLIN.HG.BD.BaseBD
    {
        /// <summary>
        /// Pensioner-side context. In this class it is only queried; SaveChanges is never called on
        /// it.
        /// </summary>
        private PensionadoContexto _contexto;
        /// <summary>
        /// Benefit-request context. Every SaveChanges in this class goes through it.
        /// </summary>
        private PEPrestacionContexto _contextoPrestacion;

        public PrestacionPensionadoBD(EVROLIN.HG.BD.Motor MotorBD)
           : base(MotorBD)
        {
            _contexto = new PensionadoContexto(Motor);
            _contextoPrestacion = new PEPrestacionContexto(Motor);
        }

        /// <summary>
        /// Throws when no employee matches. Only the document type code and the document number are
        /// copied into the result; its other members keep their defaults.
        /// </summary>
        public EmpleadoPrestacionPensionado SeleccionarEmpleado(decimal codEmpleado)
        {
            var empleado = _contexto.Empleado_MPP.FirstOrDefault(x => x.CODEMPLEADO == codEmpleado);

            if (empleado == null)
                throw new ApplicationException($"No se encontro empleado con código {codEmpleado}");

            return new EmpleadoPrestacionPensionado
            {
                CodTipoDocumento = empleado.CODTIPODOCUMENTO,
                NumeroDocumento = empleado.NUMDOCUMENTO
            };
        }

        //Tipo de prestacion
        public List<ProcesoPasoOT_MPE> SeleccionarProcesoPasos()
        {
            // The identity Select adds nothing. The whole step catalog is returned with no filter
            // and no ordering.
            var procesoPasos = _contextoPrestacion.ProcesoPasoOT_MPE.Select(PP => PP).ToList();
            return procesoPasos;
        }

        public string TipoPresXCodTipoPrestacion(decimal codTipoPrestacion)
        {
            var tipoPres = _contextoPrestacion.TipoPrestacionOT_MPE.FirstOrDefault(x => x.CODTIPOPRESTACION == codTipoPrestacion);

            // Throws both when the row is missing and when its TIPOPRE is null, empty or
            // whitespace, so a returned value is never blank.
            if (tipoPres == null || string.IsNullOrWhiteSpace(tipoPres.TIPOPRE))
                throw new ApplicationException("El tipo de prestación no existe o no tiene un tipo de prestación configurado, por favor consulte con su proveedor");

            return tipoPres.TIPOPRE;
        }

        public Pensionado_MPP SeleccionarDatosPensionado(decimal numVinculacion)
        {
            // Takes the first pensioner row for the link and throws if none exists.
            var pensionado = _contexto.Pensionado_MPP.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion);

            if (pensionado == null)
                throw new ApplicationException("No se encontro datos de pensión");

            return pensionado;
        }

        public Vinculacion_MPP SeleccionarDatosVinculacion(decimal numVinculacion)
        {
            var vinculacion = _contexto.Vinculacion_MPP.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion);

            if (vinculacion == null)
                throw new ApplicationException("No se encontro datos de vinculación");

            return vinculacion;
        }

        public VinculacionDet_MPP SeleccionarDatosVinculacionDetalle(decimal numVinculacion)
        {
            // Only detail rows with TIPOREG equal to 2 are considered. The error text is the same
            // one SeleccionarDatosVinculacion uses.
            var vinculacionDetalle = _contexto.VinculacionDet_MPP.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion && x.TIPOREG == 2);

            if (vinculacionDetalle == null)
                throw new ApplicationException("No se encontro datos de vinculación");

            return vinculacionDetalle;
        }

        public Pension_MPP SeleccionarPrestacion(decimal codPension)
        {
            // Unlike the lookups above, this returns null when no pension matches, so callers must
            // check the result.
            var pension = _contexto.Pension_MPP.FirstOrDefault(x => x.CODPENSION == codPension);
            
            return pension;
        }

        public PrestacionOTPensionado_MPE SeleccionarPrestacionOTPensionado(decimal prestacionCodprestacion)
        {
            // Also returns null rather than throwing when the request has no pensioner row.
            var pension = _contextoPrestacion.PrestacionOTPensionado_MPE.FirstOrDefault(x => x.CODPRESTACION == prestacionCodprestacion);

            return pension;
        }

        public void ActualizarDesistimiento(decimal codPrestacion, decimal codMotivoDesistir, string observacion)
        {
            // Looks up the request first and throws before changing anything if it is missing.
            // Then it stores the reason and the note, sets the state code to 99, stamps
            // FECHAESTADO with the local DateTime.Now, and saves.
            var prestacion = _contextoPrestacion.PrestacionOTPensionado_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);

            if (prestacion == null)
                throw new ApplicationException($"No se encontro la prestación con código {codPrestacion}");

            prestacion.CODMOTIVODESISTIMIENTO = codMotivoDesistir;
            prestacion.OBSDESISTIMIENTO = observacion;
            prestacion.CODESTADOPRESTACION = 99;
            prestacion.FECHAESTADO = DateTime.Now;
                        
            _contextoPrestacion.SaveChanges();
        }

        //Datos básicos

        public DatosRepresentanteLegal CargarDatosRepresentanteLegal(decimal numeroVinculacion, decimal codPrestacion)
        {
            // The first source is the representative recorded on the request itself. The join to
            // the document-type catalog is inner, so a row whose type code has no catalog entry is
            // not found here.
            var representanteLegal = (from pr in _contextoPrestacion.PrestacionOTRepresenta_MPE
                                      join td in _contextoPrestacion.TipoDocumento_MPP
                                      on pr.CODTIPODOCUMENTO equals td.CODTIPODOCUMENTO
                                      where pr.CODPRESTACION == codPrestacion
                                      select new DatosRepresentanteLegal
                                      {
                                          // EsApoderado is true only when the stored flag is
                                          // exactly "S"; any other value, null included, reads as
                                          // false.
                                          Nombre1 = pr.NOMBRE1,
                                          Nombre2 = pr.NOMBRE2,
                                          Apellido1 = pr.APELLIDO1,
                                          Apellido2 = pr.APELLIDO2,
                                          TipoDocumento = td.TIPODOCUMENTO,
                                          NumeroDocumento = pr.NUMDOCUMENTO,
                                          CodParentesco = pr.CODPARENTESCO,
                                          TarjetaProfesional = pr.NUMTARJETAPROFESIONAL,
                                          CodTipoDocumento = pr.CODTIPODOCUMENTO,
                                          Telefono = pr.TELEFONO,
                                          Email = pr.EMAIL,
                                          EsApoderado = pr.ESAPODERADO == "S"
                                      }).FirstOrDefault();
            // When the request has its own representative, numeroVinculacion is never used and the
            // pensioner-level table is not queried.
            if (representanteLegal != null)
            {
                return representanteLegal;
            }

            // The fallback is the pensioner's representative by link. It fills only the names, the
            // document type text and the document number. Kinship, phone, email, professional card
            // and EsApoderado keep their defaults. The method returns null when neither source has
            // a row.
            var representanteLegalP = (from pr in _contexto.PensionadoRepresentante_MPP
                                       join td in _contexto.TipoDocumento_MPP
                                       on pr.CODTIPODOCUMENTO equals td.CODTIPODOCUMENTO
                                       where pr.NUMVINCULACION == numeroVinculacion
                                       select new DatosRepresentanteLegal
                                       {
                                           Nombre1 = pr.NOMBRE1,
                                           Nombre2 = pr.NOMBRE2,
                                           Apellido1 = pr.APELLIDO1,
                                           Apellido2 = pr.APELLIDO2,
                                           TipoDocumento = td.TIPODOCUMENTO,
                                           NumeroDocumento = pr.NUMERODOCUMENTO
                                       }).FirstOrDefault();

            return representanteLegalP;
        }

        public void ActualizarRepresentanteLegal(DatosRepresentanteLegal datosRepresentanteLegal)
        {
            // Only an existing request-level representative row is updated; none is created. The
            // method throws when the request has none, even if a pensioner-level representative
            // exists.
            var pensionado = _contextoPrestacion.PrestacionOTRepresenta_MPE.FirstOrDefault(x => x.CODPRESTACION == datosRepresentanteLegal.CodPrestacion);

            if (pensionado == null)
                throw new ApplicationException($"No se encontro representante legal para la prestación");

            pensionado.NOMBRE1 = datosRepresentanteLegal.Nombre1;
            pensionado.NOMBRE2 = datosRepresentanteLegal.Nombre2;
            pensionado.APELLIDO1 = datosRepresentanteLegal.Apellido1;
            pensionado.APELLIDO2 = datosRepresentanteLegal.Apellido2;
            pensionado.CODTIPODOCUMENTO = datosRepresentanteLegal.CodTipoDocumento;
            pensionado.NUMDOCUMENTO = datosRepresentanteLegal.NumeroDocumento;
            pensionado.TELEFONO = datosRepresentanteLegal.Telefono;
            pensionado.EMAIL = datosRepresentanteLegal.Email;
            // Converts the flag back to "S"/"N", the reverse of the mapping done on read.
            pensionado.ESAPODERADO = datosRepresentanteLegal.EsApoderado ? "S" : "N";
            pensionado.CODPARENTESCO = datosRepresentanteLegal.CodParentesco;
            pensionado.NUMTARJETAPROFESIONAL = datosRepresentanteLegal.TarjetaProfesional;
            
            _contextoPrestacion.SaveChanges();
        }

        public List<PrestacionLiquidacionDet_M> SeleccionarLiquidacionDet(decimal codPrestacion)
        {
            // The join to the factor catalog is inner, so liquidation lines whose factor code is
            // missing from the catalog are dropped. TERCERO holds the third-party code as text,
            // not a name.
            var resultado = (from pld in _contextoPrestacion.PrestacionLiquidacionDet_MPE
                             join pf in _contextoPrestacion.PrestacionFactor_MPE
                                on pld.CODFACTOR equals pf.CODFACTOR
                             where pld.CODPRESTACION == codPrestacion
                             select new PrestacionLiquidacionDet_M
                             {
                                 CODPRESTACION = pld.CODPRESTACION,
                                 CODFACTOR = pf.CODFACTOR,
                                 FACTOR = pf.FACTOR,
                                 VALOR = pld.VALOR,
                                 CODTERCERO = pld.CODTERCERO,
                                 TERCERO = pld.CODTERCERO.ToString()

                             }).ToList();

            return resultado;
        }

        public void ActualizarDatosPrestacion(LiquidacionPrestacionPensionadoViewModel solicitud)
        {
            // If the request does not exist, the method returns silently without saving, unlike
            // ActualizarDesistimiento, which throws.
            var prestacion = _contextoPrestacion.PrestacionOTPensionado_MPE.FirstOrDefault(x => x.CODPRESTACION == solicitud.CodPrestacion);

            if (prestacion == null) return;

            prestacion.FECHAPAGOLIMINTERES = solicitud.FechaPagoLimIntereses;
            prestacion.VALORCOSTA = solicitud.ValorCostas;
            // The two booleans are stored as "S"/"N" flags, the same convention used for
            // ESAPODERADO.
            prestacion.ESINDEXACION = solicitud.EsIndexacion ? "S" : "N";
            prestacion.RECONOCEMESADASUCESIVA = solicitud.ReconoceMesadaSucesiva ? "S" : "N";
            prestacion.FECHAPRESCRIPCIONORDENADA = solicitud.FechaPrescripcionOrdenada;
            // The value for PORCENTAJESUCESIVO comes from NuevoPorcentajeDescuento; the view-model
            // and column names differ.
            prestacion.PORCENTAJESUCESIVO = solicitud.NuevoPorcentajeDescuento;
            prestacion.CONDICIONPORCENTAJEDEVOLUCION = solicitud.CondicionPorcentajeDevolucion;
            prestacion.CODTIPOCONDICIONDEVOLUCION = solicitud.TipoCondicionPorcentajeDevolucion;

            _contextoPrestacion.SaveChanges();
        }

        public void GuardarSoloDatosSolicitud(PrestacionOTPensionado_MPE prestacionOT)
        {            
                // The input acts as a carrier of values. Only the listed columns are copied onto
                // the tracked row, so state, withdrawal data and the liquidation fields written by
                // ActualizarDatosPrestacion are left as they are. Both methods write
                // FECHAPRESCRIPCIONORDENADA, so whichever runs last decides it. A missing request
                // is skipped silently.
                var prestacion = _contextoPrestacion.PrestacionOTPensionado_MPE.FirstOrDefault(x => x.CODPRESTACION == prestacionOT.CODPRESTACION);

                if (prestacion == null) return;
                                
                prestacion.NUMERORESOLUCIONOBJETO = prestacionOT.NUMERORESOLUCIONOBJETO;
                prestacion.FECHARESOLUCIONOBJETO = prestacionOT.FECHARESOLUCIONOBJETO;
                prestacion.FECHAEJECUTORIA = prestacionOT.FECHAEJECUTORIA;
                prestacion.CODTIPOFALLO = prestacionOT.CODTIPOFALLO;
                prestacion.JUZGADO = prestacionOT.JUZGADO;
                prestacion.NUMEROPROCESO = prestacionOT.NUMEROPROCESO;
                prestacion.CODINSTANCIA = prestacionOT.CODINSTANCIA;
                prestacion.VALORDEVOLUCIONDESCUENTO = prestacionOT.VALORDEVOLUCIONDESCUENTO;
                prestacion.PORCENTAJEACTUAL = prestacionOT.PORCENTAJEACTUAL;
                prestacion.PORCENTAJEORDENADO = prestacionOT.PORCENTAJEORDENADO;
                prestacion.FECHAPRESCRIPCIONORDENADA = prestacionOT.FECHAPRESCRIPCIONORDENADA;
                prestacion.OBSERVACIONES = prestacionOT.OBSERVACIONES;
                prestacion.OBSERVACIONRPTA = prestacionOT.OBSERVACIONRPTA;
                prestacion.FECHAESTRUCTURACION = prestacionOT.FECHAESTRUCTURACION;
                prestacion.PERDIDACAPACIDADLABORAL = prestacionOT.PERDIDACAPACIDADLABORAL;
                prestacion.FECHAFALLECIMIENTO = prestacionOT.FECHAFALLECIMIENTO;

                _contextoPrestacion.SaveChanges();           
        }

        #region Capital

        /// <summary>
        /// Prestaciones OT de pensionados (PRESTACIONOTPENSIONADO) con su último paso y estado; cada filtro filtra solo cuando viene.
        /// </summary>
        private IQueryable<PrestacionPensionadoItemConsulta> ConsultarPrestacionPensionado()
        {
            // The correlated Max keeps, for each request, only the process row with the highest
            // CODPROCESOPRESTACION. For process rows 10, 14 and 12, only 14 survives. Requests
            // without any process row or pensioner row are excluded by the inner joins. Step,
            // state and employee are left joins, so missing catalog rows give null text instead of
            // removing the request. The query runs only when it is materialized.
            return from p in _contextoPrestacion.PrestacionOT_VPE
                   join pp in _contextoPrestacion.PrestacionOTPensionado_MPE on p.CODPRESTACION equals pp.CODPRESTACION
                   join pr in _contextoPrestacion.ProcesoPrestacionOT_MPE on p.CODPRESTACION equals pr.CODPRESTACION
                   where pr.CODPROCESOPRESTACION == _contextoPrestacion.ProcesoPrestacionOT_MPE.Where(x => x.CODPRESTACION == p.CODPRESTACION).Max(x => x.CODPROCESOPRESTACION)
                   join pa in _contextoPrestacion.ProcesoPasoOT_MPE on pr.CODPROCESOPASO equals pa.CODPROCESOPASO into pasos
                   from pa in pasos.DefaultIfEmpty()
                   join es in _contextoPrestacion.EstadoPrestacionOT_MPE on p.CODESTADOPRESTACION equals es.CODESTADOPRESTACION into estados
                   from es in estados.DefaultIfEmpty()
                   join em in _contextoPrestacion.Empleado_MPP on p.CODEMPLEADO equals em.CODEMPLEADO into empleados
                   from em in empleados.DefaultIfEmpty()
                   select new PrestacionPensionadoItemConsulta { P = p, NumVinculacion = pp.NUMVINCULACION, Proceso = pr, Paso = pa.PROCESOPASO, Estado = es.ESTADOPRESTACION,
                       NumDocumento = em.NUMDOCUMENTO, Nombre1 = em.NOMBRE1, Nombre2 = em.NOMBRE2, Apellido1 = em.APELLIDO1, Apellido2 = em.APELLIDO2 };
        }

        /// <summary>
        /// Intermediate projection. Filters on the employee document and the link number can be
        /// composed onto it and still run in SQL before mapping.
        /// </summary>
        private class PrestacionPensionadoItemConsulta
        {
            public EvbeLio.PE.Modelo.PrestacionOT_VPE P { get; set; }
            public decimal? NumVinculacion { get; set; }
            public ProcesoPrestacionOT_MPE Proceso { get; set; }
            public string Paso { get; set; }
            public string Estado { get; set; }
            public string NumDocumento { get; set; }
            public string Nombre1 { get; set; }
            public string Nombre2 { get; set; }
            public string Apellido1 { get; set; }
            public string Apellido2 { get; set; }
        }

        private static List<PrestacionPensionadoItem_M> ArmarPrestacionPensionado(IQueryable<PrestacionPensionadoItemConsulta> consulta)
        {
            // ToList runs the SQL first; the mapping then happens in memory, so string.Join and
            // the blank check never need SQL translation. Blank name parts are skipped and the
            // rest are joined with single spaces. For example, "ANA", null, "PEREZ" and " " give
            // "ANA PEREZ". Proceso is never null here because its join is inner.
            return consulta.ToList().Select(x => new PrestacionPensionadoItem_M
            {
                CodPrestacion = x.P.CODPRESTACION,
                TipoPrestacion = x.P.TIPOPRESTACION,
                SubTipoPrestacion = x.P.PRESTACION,
                TipoTramite = x.P.TIPOTRAMITE,
                PasoActual = x.Paso,
                Estado = x.Estado,
                CodProceso = x.Proceso.CODPROCESOPRESTACION,
                CodEmpleado = x.P.CODEMPLEADO,
                Empleado = string.Join(" ", new[] { x.Nombre1, x.Nombre2, x.Apellido1, x.Apellido2 }.Where(n => !string.IsNullOrWhiteSpace(n))),
                CodEstadoPrestacion = x.P.CODESTADOPRESTACION,
                CodSolicitante = x.P.CODSOLICITANTE,
                CodTipoSolicitante = x.P.CODTIPOSOLICITANTE,
                Solicitante = x.P.SOLICITANTE,
                NumeroRadicado = x.P.NUMERORADICADO
            }).ToList();
        }

        public List<PrestacionPensionadoItem_M> SeleccionarPrestacionPensionado(decimal? codEmpleado, decimal? codTipoPrestacionPadre, decimal? codTipoPrestacion,
            decimal? codTipoTramite, decimal? numVinculacion, string numeroDocumento, decimal? codMotivoAcceso)
        {
            // Each filter adds a Where only when it has a value, and all filters combine with AND.
            // With every argument null or blank, all requests the base query yields are returned.
            // The document number is compared for exact equality.
            var consulta = ConsultarPrestacionPensionado();
            if (codEmpleado.HasValue) consulta = consulta.Where(x => x.P.CODEMPLEADO == codEmpleado.Value);
            if (codTipoPrestacionPadre.HasValue) consulta = consulta.Where(x => x.P.CODTIPOPRESTACIONPADRE == codTipoPrestacionPadre.Value);
            if (codTipoPrestacion.HasValue) consulta = consulta.Where(x => x.P.CODTIPOPRESTACION == codTipoPrestacion.Value);
            if (codTipoTramite.HasValue) consulta = consulta.Where(x => x.P.CODTIPOTRAMITE == codTipoTramite.Value);
            if (numVinculacion.HasValue) consulta = consulta.Where(x => x.NumVinculacion == numVinculacion.Value);
            if (!string.IsNullOrWhiteSpace(numeroDocumento)) consulta = consulta.Where(x => x.NumDocumento == numeroDocumento);
            return ArmarPrestacionPensionado(consulta);
        }

        /// <summary>
        /// Lista del filtro de gestión: las prestaciones en los estados permitidos (una lista vacía no filtra) y los filtros que vienen.
        /// esNomina no restringe más la consulta.
        /// </summary>
        public List<PrestacionPensionadoItem_M> CargarFiltro(PrestacionPensionadoFiltroViewModel filtro, bool esNomina, List<decimal> estadosPermitidos)
        {
            var consulta = ConsultarPrestacionPensionado();
            // Contains on the list becomes a SQL IN. The explicit state filter below is ANDed with
            // it: with allowed states {1, 2} and CodEstadoPrestacion 3, the result is empty.
            if (estadosPermitidos != null && estadosPermitidos.Any()) consulta = consulta.Where(x => estadosPermitidos.Contains(x.P.CODESTADOPRESTACION));
            if (filtro.CodEstadoPrestacion.HasValue) consulta = consulta.Where(x => x.P.CODESTADOPRESTACION == filtro.CodEstadoPrestacion.Value);
            if (filtro.CodTipoPrestacion.HasValue) consulta = consulta.Where(x => x.P.CODTIPOPRESTACION == filtro.CodTipoPrestacion.Value);
            if (filtro.CodTipoTramite.HasValue) consulta = consulta.Where(x => x.P.CODTIPOTRAMITE == filtro.CodTipoTramite.Value);
            if (filtro.CodTipoSolicitante.HasValue) consulta = consulta.Where(x => x.P.CODTIPOSOLICITANTE == filtro.CodTipoSolicitante.Value);
            if (!string.IsNullOrWhiteSpace(filtro.NumeroDocumento)) consulta = consulta.Where(x => x.NumDocumento == filtro.NumeroDocumento);
            if (!string.IsNullOrWhiteSpace(filtro.NumeroRadicacion)) consulta = consulta.Where(x => x.P.NUMERORADICADO == filtro.NumeroRadicacion);
            return ArmarPrestacionPensionado(consulta);
        }

        /// <summary>
        /// Prestaciones reconocidas del empleado (pensiones de sus vinculaciones de pensionado) de los tipos dados, con su acto;
        /// el código es "tipo-vinculación", el enlace que el filtro separa.
        /// </summary>
        public IEnumerable<TipoPrestacionReconocidaItem> SeleccionarListaTipoPrestacionReconocida(List<decimal> filtroTipoPrestacion, decimal codEmpleado)
        {
            // The pension join is inner and the type-catalog join is a left join, so
            // TipoPrestacion can be null. The anonymous rows are materialized first so the code
            // concatenation runs in memory. Type 5 with link 120 gives "5-120". A missing
            // resolution date becomes DateTime.MinValue.
            return (from pe in _contexto.Pensionado_MPP
                    join p in _contexto.Pension_MPP on pe.CODPENSION equals p.CODPENSION
                    join tp in _contexto.TipoPrestacion_MPP on p.CODTIPOPRESTACION equals tp.CODTIPOPRESTACION into tipos
                    from tp in tipos.DefaultIfEmpty()
                    where pe.CODEMPLEADO == codEmpleado && filtroTipoPrestacion.Contains(p.CODTIPOPRESTACION)
                    select new { p.CODTIPOPRESTACION, pe.NUMVINCULACION, tp.TIPOPRESTACION, p.FECHARESOLUCION, p.NUMERORESOLUCION }).ToList()
                    .Select(x => new TipoPrestacionReconocidaItem
                    {
                        CodTipoPrestacion = x.CODTIPOPRESTACION + "-" + x.NUMVINCULACION,
                        TipoPrestacion = x.TIPOPRESTACION,
                        FechaAA = x.FECHARESOLUCION ?? DateTime.MinValue,
                        NumeroAA = x.NUMERORESOLUCION
                    }).ToList();
        }

        /// <summary>
        /// Verdadero si el empleado tiene una prestación OT del mismo tipo padre, tipo y trámite en un estado que no es final.
        /// </summary>
        public bool ExisteSolicitudPrestacionEnCurso(decimal codEmpleado, decimal codTipoPrestacionPadre, decimal codTipoPrestacion, decimal codTipoTramite)
        {
            // The state join is inner, so a request whose state code is missing from the catalog
            // is not counted. Any stops at the first match rather than loading the rows.
            return (from p in _contextoPrestacion.PrestacionOT_VPE
                    join e in _contextoPrestacion.EstadoPrestacionOT_MPE on p.CODESTADOPRESTACION equals e.CODESTADOPRESTACION
                    where p.CODEMPLEADO == codEmpleado && p.CODTIPOPRESTACIONPADRE == codTipoPrestacionPadre
                          && p.CODTIPOPRESTACION == codTipoPrestacion && p.CODTIPOTRAMITE == codTipoTramite && e.ESESTADOFINAL != "S"
                    select p.CODPRESTACION).Any();
        }

        /// <summary>
        /// Cuenta bancaria vigente (sin fecha fin) de la vinculación, con banco, sucursal y tipo de cuenta; null si no tiene.
        /// </summary>
        public InformacionBancariaOT SeleccionarCuentaBancaria(decimal numVinculacion)
        {
            // Bank, branch and account type are left joins, so missing catalog entries give null
            // names but keep the account. When several accounts are open, the one with the latest
            // FECHAINI is returned.
            return (from c in _contexto.CuentaBancaria_MPP
                    join b in _contexto.Banco_MH on c.CODBANCO equals b.CODBANCO into bancos
                    from b in bancos.DefaultIfEmpty()
                    join s in _contexto.BancoSucursal_MH on c.CODBANCOSUCURSAL equals s.CODBANCOSUCURSAL into sucursales
                    from s in sucursales.DefaultIfEmpty()
                    join t in _contexto.CuentaTipo_MH on c.CODCUENTATIPO equals t.CODCUENTATIPO into tipos
                    from t in tipos.DefaultIfEmpty()
                    where c.NUMVINCULACION == numVinculacion && c.FECHAFIN == null
                    orderby c.FECHAINI descending
                    select new InformacionBancariaOT { Banco = b.BANCO, Sucursal = s.BANCOSUCURSAL, NumeroCuenta = c.NUMCUENTA, TipoCuenta = t.CUENTATIPO })
                    .FirstOrDefault();
        }

        /// <summary>
        /// Datos del pensionado de la prestación OT (vinculación, nombres, documento, tipo de prestación y trámite); null si no existe.
        /// </summary>
        public DatosPensionadoPrestacion SeleccionarDatosPensionadoPrestacion(decimal codPrestacion)
        {
            // The employee join is inner, so a request whose employee row is missing yields null.
            // Only the document-type catalog is optional.
            return (from p in _contextoPrestacion.PrestacionOT_VPE
                    join pp in _contextoPrestacion.PrestacionOTPensionado_MPE on p.CODPRESTACION equals pp.CODPRESTACION
                    join em in _contextoPrestacion.Empleado_MPP on p.CODEMPLEADO equals em.CODEMPLEADO
                    join td in _contextoPrestacion.TipoDocumento_MPP on em.CODTIPODOCUMENTO equals td.CODTIPODOCUMENTO into tipos
                    from td in tipos.DefaultIfEmpty()
                    where p.CODPRESTACION == codPrestacion
                    select new DatosPensionadoPrestacion
                    {
                        // A null link number on the pensioner row is returned as 0.
                        NumVinculacion = pp.NUMVINCULACION ?? 0,
                        Nombre1 = em.NOMBRE1,
                        Nombre2 = em.NOMBRE2,
                        Apellido1 = em.APELLIDO1,
                        Apellido2 = em.APELLIDO2,
                        TipoPrestacion = p.TIPOPRESTACION,
                        TipoTramite = p.TIPOTRAMITE,
                        TipoDocumento = td.TIPODOCUMENTO,
                        CodTipoDocumento = em.CODTIPODOCUMENTO,
                        NumeroDocumento = em.NUMDOCUMENTO
                    }).FirstOrDefault();
        }

        public List<PrestacionFalloCapital_MPE> SeleccionarFalloCapital(decimal codPrestacion, decimal numVinculacion)
        {
            // AsNoTracking detaches the results, so editing them and calling SaveChanges in this
            // class does not persist anything. Rows are ordered by FECHA ascending, and an empty
            // list is returned when none match.
            var fallos = _contextoPrestacion.PrestacionFalloCapital_MPE.AsNoTracking()
                .Where(x => x.CODPRESTACION == codPrestacion && x.NUMVINCULACION == numVinculacion)
                .OrderBy(x => x.FECHA)
                .ToList();

            return fallos;
        }

        #endregion Capital
    }
}
