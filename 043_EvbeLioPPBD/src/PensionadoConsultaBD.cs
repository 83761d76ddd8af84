/*
 * Reads and updates pension, pensionado, vinculación and vinculación-detail records through Entity
 * Framework contexts. One BDContextoNominaPensionado, created in the constructor and disposed with
 * the object, serves most lookups and writes. The prestación and document loaders open a
 * PensionContexto on the Motor passed to them, ActualizarEstadoVinculacion opens a
 * PEPrestacionContexto on its own Motor argument, and SeleccionarUltimaVinculacionDet,
 * BuscarUsuarioAsignar and NormalizarMesadas open short-lived BDContextoPension instances on
 * this.Motor. The person loader builds a joined row per pensionado and then fills each row with
 * its latest type 1 or 2 detail and its bank data through further queries. Confirmation, closing
 * and normalization methods write through SaveChanges, some inside a transaction, and two user
 * lookups run raw SQL over the role and permission tables.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

using EVROLIN.HG.BD;
using EvbeLio.EO.Modelo;
using EvbeLio.GE.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.BD.Contexto;
using EvbeLio.PP.Modelo;
using EvbeLio.CL.Modelo;
using PensionadoRepresentante_MPP = FendaNo.Modelo.Pensionado.PensionadoRepresentante_MPP;
using Pensionado_MPP = FendaNo.Modelo.Pensionado.Pensionado_MPP;
using Prestacion_MPE = FendaNo.Modelo.PE.Prestacion_MPE;
using TipoPrestacion_MPE = FendaNo.Modelo.PE.TipoPrestacion_MPE;
using PensionActo_MPE = FendaNo.Modelo.PE.PensionActo_MPE;
using PrestacionDocPension_MPE = FendaNo.Modelo.PE.PrestacionDocPension_MPE;
using TipoDocumentoPre_MPE = FendaNo.Modelo.PE.TipoDocumentoPre_MPE;
using Vinculacion_MPP = FendaNo.Modelo.PE.PEParticular.Vinculacion_MPP;
using PrestacionPension_MPE = FendaNo.Modelo.PE.PrestacionPension_MPE;
using PrestacionOTPen_MPE = FendaNo.Modelo.PE.PrestacionOTPen_MPE;

namespace EvbeLio.PP.BD
{
    public partial class PensionadoConsultaBD : BaseBD
    {
        #region CONSTRUCTOR

        /// <summary>
        /// Shared context for every method that does not open its own. It is created in the
        /// constructor and kept until Dispose, so any entity it tracks stays attached across calls,
        /// and each SaveChanges on it flushes every pending change made by earlier calls.
        /// </summary>
        BDContextoNominaPensionado _contexto;

        public PensionadoConsultaBD(Motor motor)
            : base(motor)
        {
            // The context is built on the same Motor handed to the base class, so it uses the
            // connection settings the rest of the object sees through this.Motor.
            _contexto = new BDContextoNominaPensionado(this.Motor);
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            // The shared context is disposed only on the managed path (disposing true). The field
            // is cleared in both cases, so no method of this object can use it again after
            // Dispose.
            if (disposing)
                _contexto.Dispose();
            _contexto = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Buscar la información de la pensión seleccionada.
        /// </summary>
        /// <param name="codPension">Codigo de pension</param>
        /// <returns></returns>
        public Pension_MPP SeleccionarPension(decimal codPension)
        {
            // FirstOrDefault returns null when no pension has this code, and callers must handle
            // that.
            return _contexto.Pension_MPP.FirstOrDefault(x => x.CODPENSION == codPension);
        }

        /// <summary>
        /// Buscar la información de la pensión seleccionada por el enlace principal.
        /// </summary>
        /// <param name="identificador"></param>
        /// <returns></returns>
        public Pension_MPP SeleccionarPensionXIdentificador(decimal identificador)
        {
            return _contexto.Pension_MPP.FirstOrDefault(x => x.IDENTIFICADOR == identificador);
        }

        /// <summary>
        /// Cargar información de pensionado.
        /// </summary>
        /// <param name="numVinculacion">Numero de vinculación</param>
        /// <returns></returns>
        public Pensionado_MPP SeleccionarPensionado(decimal numVinculacion)
        {
            return _contexto.Pensionado_MPP.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion);
        }

        /// <summary>
        /// Cargar información de tipo de prestación.
        /// </summary>
        /// <param name="codTipoPrestacion">Codigo de tipo de prestación</param>
        /// <returns></returns>
        public TipoPrestacion_MPE SeleccionarTipoPrestacion(decimal codTipoPrestacion)
        {
            return _contexto.TipoPrestacion_MPE.FirstOrDefault(x => x.CODTIPOPRESTACION == codTipoPrestacion);
        }

        /// <summary>
        /// Cargar pensión y persona por número de vinculación.
        /// </summary>
        /// <param name="numVinculacion"></param>
        /// <returns></returns>
        public PensionadoPersona_M CargarPensionPersonaListaXVinculacion(decimal numVinculacion)
        {
            // The shared loader is filtered by vinculación number only. The joins can give more
            // than one row for the same vinculación, for example when the employee view has
            // several matches, and only the first row comes back; an empty result gives null.
            List<PensionadoPersona_M> lista = this.CargarPensionPersonaLista(numVinculacion: numVinculacion);
            return lista?.FirstOrDefault();
        }

        public List<PensionadoPersona_M> CargarPensionPersonaListaXIdentificador(decimal identificador)
        {
            return this.CargarPensionPersonaLista(identificador: identificador);
        }

        public List<PensionadoPersona_M> CargarPensionPersonaListaXEnlacePrincipal(decimal enlacePrincipal)
        {
            return this.CargarPensionPersonaLista(enlacePrincipal: enlacePrincipal);
        }

        /// <summary>
        /// Personas de pensión (pensionado, pensión, vinculación y empleado) filtradas por número
        /// de vinculación, por IDENTIFICADOR o por ENLACEPRINCIPAL de la pensión (los filtros nulos
        /// no se aplican), con su último detalle de vinculación confirmado y su cuenta bancaria
        /// activa.
        /// </summary>
        private List<PensionadoPersona_M> CargarPensionPersonaLista(decimal? numVinculacion = null, decimal? identificador = null, decimal? enlacePrincipal = null)
        {
            // All joins are inner joins except the one to CausaRetiro. A pensionado without a
            // matching pension, vinculación, employee, employee-view, document-type,
            // pensionado-type, prestación-type or vinculación-state row is therefore left out,
            // while a missing retirement cause only leaves CausaRetiro null. The (decimal?) casts
            // let the nullable foreign keys be compared with the non-nullable primary keys. Each
            // filter applies only when its argument has a value, so a call with all three null
            // returns every pensionado.
            var lista = (from p in _contexto.Pensionado_MPP
                         join pe in _contexto.Pension_MPP on p.CODPENSION equals (decimal?)pe.CODPENSION
                         join v in _contexto.Vinculacion_MPP on p.NUMVINCULACION equals v.NUMVINCULACION
                         join e in _contexto.Empleado_MPP on v.CODEMPLEADO equals e.CODEMPLEADO
                         join ev in _contexto.Empleado_MVPP on e.CODEMPLEADO equals ev.CODEMPLEADO
                         join td in _contexto.TipoDocumento_MPP on e.CODTIPODOCUMENTO equals td.CODTIPODOCUMENTO
                         join pt in _contexto.PensionadoTipo_MH on p.CODPENSIONADOTIPO equals pt.CODPENSIONADOTIPO
                         join tp in _contexto.TipoPrestacion_MPE on pe.CODTIPOPRESTACION equals tp.CODTIPOPRESTACION
                         join ve in _contexto.VinculacionEstado_MPP on v.CODVINCULACIONESTADO equals ve.CODVINCULACIONESTADO
                         join cr in _contexto.CausaRetiro_MPP on v.CODCAUSARETIRO equals (decimal?)cr.CODCAUSARETIRO into causas
                         from cr in causas.DefaultIfEmpty()
                         where (!numVinculacion.HasValue || p.NUMVINCULACION == numVinculacion.Value)
                               && (!identificador.HasValue || pe.IDENTIFICADOR == identificador)
                               && (!enlacePrincipal.HasValue || pe.ENLACEPRINCIPAL == enlacePrincipal)
                         select new PensionadoPersona_M
                         {
                             Pensionado = p,
                             Pension = pe,
                             Vinculacion = v,
                             Empleado = e,
                             EmpleadoVista = ev,
                             TipoDocumento = td.TIPODOCUMENTO,
                             PensionadoTipo = pt.PENSIONADOTIPO,
                             TipoPrestacion = tp.TIPOPRESTACION,
                             VinculacionEstado = ve.VINCULACIONESTADO,
                             CausaRetiro = cr.CAUSARETIRO,
                             TieneDiscapacidad = p.TIENEDISCAPACIDAD
                         }).ToList();

            // The enrichment runs after ToList, one set of queries per row, so a list of n people
            // costs roughly 1 + 7n extra queries when both the detail and the bank account exist.
            foreach (var persona in lista)
            {
                // With its default arguments SeleccionarUltimaVinculacionDet gives the detail with
                // the latest start date among TIPOREG 1 and 2, with no cutoff. When it returns
                // null, SituacionLaboral, CentroCosto and Dependencia stay unset.
                persona.VinculacionDet = SeleccionarUltimaVinculacionDet(persona.Vinculacion.NUMVINCULACION);
                if (persona.VinculacionDet != null)
                {
                    var vinculacionDet = persona.VinculacionDet;
                    // Each description is looked up by the code stored in the detail. A code with
                    // no catalogue row gives null rather than an error.
                    persona.SituacionLaboral = _contexto.SitLaboral_MPP.Where(x => x.CODSITUACIONLABORAL == vinculacionDet.CODSITUACIONLABORAL).Select(x => x.SITUACIONLABORAL).FirstOrDefault();
                    persona.CentroCosto = _contexto.CentroCosto_MPP.Where(x => x.CODCENTROCOSTO == vinculacionDet.CODCENTROCOSTO).Select(x => x.CENTROCOSTO).FirstOrDefault();
                    persona.Dependencia = _contexto.Dependencia_MPE.Where(x => x.CODDEPENDENCIA == vinculacionDet.CODDEPENDENCIA).Select(x => x.DEPENDENCIA).FirstOrDefault();
                }

                decimal numVinculacionPersona = persona.Vinculacion.NUMVINCULACION;
                // Only an account with CODESTADOCUENTABANCARIA 1 is taken. If several qualify,
                // FirstOrDefault returns one with no ordering. If none qualifies, Banco, Sucursal
                // and CuentaTipo stay unset.
                persona.CuentaBancaria = _contexto.CuentaBancaria_MPP.FirstOrDefault(x => x.NUMVINCULACION == numVinculacionPersona && x.CODESTADOCUENTABANCARIA == 1);
                if (persona.CuentaBancaria != null)
                {
                    var cuenta = persona.CuentaBancaria;
                    persona.Banco = _contexto.Banco_MH.Where(x => x.CODBANCO == cuenta.CODBANCO).Select(x => x.BANCO).FirstOrDefault();
                    // A branch is identified by the bank code together with the branch code, so
                    // both are matched.
                    persona.Sucursal = _contexto.BancoSucursal_MH.Where(x => x.CODBANCO == cuenta.CODBANCO && x.CODBANCOSUCURSAL == cuenta.CODBANCOSUCURSAL).Select(x => x.BANCOSUCURSAL).FirstOrDefault();
                    persona.CuentaTipo = _contexto.CuentaTipo_MPP.Where(x => x.CODCUENTATIPO == cuenta.CODCUENTATIPO).Select(x => x.CUENTATIPO).FirstOrDefault();
                }
            }

            return lista;
        }

        /// <summary>
        /// Actualizar el usuario asignado a la pension.
        /// </summary>
        /// <param name="codPension"></param>
        /// <param name="usuarioAsig"></param>
        public void ActualizarUsuarioAsignado(decimal codPension, string usuarioAsig)
        {
            // The pension is tracked by the shared context, so SaveChanges writes this assignment
            // together with any other change still pending on that context.
            Pension_MPP pension = _contexto.Pension_MPP.FirstOrDefault(x => x.CODPENSION == codPension);
            pension.USUARIOASIGNADO = usuarioAsig;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Método que carga la información de la prestación a través de su llave primaria.
        /// </summary>
        /// <param name="motorEntidad">Entidad de conexión.</param>
        /// <param name="codPrestacion">Código de la prestación.</param>
        /// <returns>Prestación cargada.</returns>
        public Prestacion_MPE CargarPrestacion(Motor motorEntidad, decimal codPrestacion)
        {
            // A separate context on the caller's Motor is opened and disposed within the call. The
            // entity it returns is no longer attached to any context.
            using (PensionContexto contexto = new PensionContexto(motorEntidad))
            {
                return contexto.Prestacion_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            }
        }

        /// <summary>
        /// Cargar registros de la PensionActo_MPE
        /// </summary>
        /// <param name="codPrestacion">Codigo de presacion</param>
        /// <returns></returns>
        public List<PensionActo_MPE> CargarPensionActoLista(Motor motorEntidad, decimal codPrestacion)
        {
            using (PensionContexto contexto = new PensionContexto(motorEntidad))
            {
                // ToList runs the query before the using block disposes the context, so the list
                // is complete when it is returned.
                return contexto.PensionActo_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();
            }
        }

        /// <summary>
        /// Cargar registros de la PrestacionDocPension_MPE
        /// </summary>
        /// <param name="codPrestacion">Codigo de prestacion</param>
        /// <returns></returns>
        public List<PrestacionDocPension_MPE> CargarPensionDocumentoLista(Motor motorEntidad, decimal codPrestacion)
        {
            using (PensionContexto contexto = new PensionContexto(motorEntidad))
            {
                return contexto.PrestacionDocPension_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();
            }
        }

        /// <summary>
        /// Cargar registros de la TipoDocumentoPre_MPE.
        /// </summary>
        /// <param name="motorEntidad">Entidad de conexión.</param>
        /// <returns>Lista de tipos de documentos.</returns>
        public List<TipoDocumentoPre_MPE> CargarTipoDocumentoPreLista(Motor motorEntidad)
        {
            using (PensionContexto contexto = new PensionContexto(motorEntidad))
            {
                return contexto.TipoDocumentoPre_MPE.ToList();
            }
        }

        /// <summary>
        /// Confirma la vinculación
        /// </summary>
        /// <param name="numVinculacion">Número de vinculación</param>
        /// <param name="fechaIniFrecuencia">Fecha inicio de frecuencia</param>
        public void ConfirmarVinculacion(decimal numVinculacion, DateTime fechaIniFrecuencia)
        {
            // Both updates go through one transaction. Each SaveChanges sends its change, but
            // nothing becomes permanent until Commit. If either row is missing, that step is
            // skipped and the other is still committed.
            using (DbContextTransaction transaction = _contexto.Database.BeginTransaction())
            {
                //Confirmar el registro de la vinculación.
                Vinculacion_MPP vinculacion = this._contexto.Vinculacion_MPP.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion);
                if (vinculacion != null)
                {
                    vinculacion.CODVINCULACIONESTADO = 1;
                    vinculacion.FECHAINGRESONOMINA = fechaIniFrecuencia;
                    this._contexto.SaveChanges();
                }

                //Confirmar el registro en la tabla de pensionado.
                Pensionado_MPP pensionado = this._contexto.Pensionado_MPP.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion);
                if (pensionado != null)
                {
                    pensionado.CODPROCESOPENSIONADOESTADO = 2;
                    this._contexto.SaveChanges();
                }

                // If an exception is thrown before this point, disposing the uncommitted
                // DbContextTransaction rolls back the statements already sent.
                transaction.Commit();
            }
        }

        /// <summary>
        /// Confirma la vinculación indemnizacion
        /// </summary>
        /// <param name="numVinculacion">Número de vinculación</param>
        /// <param name="fechaIniFrecuencia">Fecha inicio de frecuencia</param>
        /// <param name="fechaFinFrecuencia">Fecha fin de frecuencia</param>
        /// <param name="vinculacionDetUltima">Última vinculación detalle</param>
        /// <param name="codPension">Código de pensión</param>
        public void ConfirmarVinculacionIndemnizacion(decimal numVinculacion, DateTime fechaIniFrecuencia, DateTime fechaFinFrecuencia, decimal vinculacionDetUltima, decimal codPension)
        {
            // This follows the same pattern as ConfirmarVinculacion, but here the entry dates take
            // the start of the frequency window and both retirement dates take its end. The
            // pension's effective date is also moved to the window start, and all four updates
            // commit together.
            using (DbContextTransaction transaction = _contexto.Database.BeginTransaction())
            {
                //Confirmar el registro de la vinculación.
                Vinculacion_MPP vinculacion = this._contexto.Vinculacion_MPP.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion);
                if (vinculacion != null)
                {
                    vinculacion.CODVINCULACIONESTADO = 1;
                    vinculacion.FECHAINGRESONOMINA = fechaIniFrecuencia;
                    vinculacion.FECHAINGRESOEMPRESA = fechaIniFrecuencia;
                    vinculacion.RETIROFECHA = fechaFinFrecuencia;
                    vinculacion.RETIROFECHALIQ = fechaFinFrecuencia;
                    this._contexto.SaveChanges();
                }

                //Actualizar la última unidad liquidada.
                VinculacionDet_MPP vinculacionDet = this._contexto.VinculacionDet_MPP.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion && x.VINCULACIONDET == vinculacionDetUltima);
                if (vinculacionDet != null)
                {
                    vinculacionDet.FECHAINI = fechaIniFrecuencia;
                    this._contexto.SaveChanges();
                }

                //Confirmar el registro en la tabla de pensionado.
                Pensionado_MPP pensionado = this._contexto.Pensionado_MPP.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion);
                if (pensionado != null)
                {
                    pensionado.CODPROCESOPENSIONADOESTADO = 2;
                    this._contexto.SaveChanges();
                }

                //Confirmar el registro en la tabla de pension.
                Pension_MPP pension = this._contexto.Pension_MPP.FirstOrDefault(x => x.CODPENSION == codPension);
                if (pension != null)
                {
                    pension.FECHAEFECTIVA = fechaIniFrecuencia;
                    this._contexto.SaveChanges();
                }

                transaction.Commit();
            }
        }

        /// <summary>
        /// Seleccionar vinculación detalle no confirmada.
        /// </summary>
        /// <param name="numVinculacion">Número de vinculación a consultar.</param>
        /// <returns>Vinculación detalle registrada.</returns>
        public VinculacionDet_MPP SeleccionarVinculacionDetNoConfirmada(decimal numVinculacion)
        {
            // TIPOREG 4 is the value that SeleccionarUltimaVinculacionDet admits only when
            // incluyeNoConfirmado is set. If several such details exist, FirstOrDefault returns
            // one with no ordering.
            return _contexto.VinculacionDet_MPP.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion && x.TIPOREG == 4);
        }

        /// <summary>
        /// Buscar usuario a asignar para generar una nomina especial. 
        /// </summary>
        /// <param name="objeto">Objeto a consultar.</param>
        /// <param name="permiso">Permiso a consultar.</param>
        /// <returns></returns>
        public string BuscarUsuarioAsignar(string objeto, string permiso)
        {
            // A separate BDContextoPension on this.Motor runs the raw query and is disposed before
            // the method returns.
            using (BDContextoPension contexto = new BDContextoPension(this.Motor))
            {
                // The inner subquery finds distinct users with INACTIVO 'N' who hold the
                // permission on the object through a role; the object is compared after
                // Motor.Sql.Upper on both sides. Each user is then left-joined to every
                // vinculación in state 4 and to the pensions assigned to that user, and the
                // pensions are counted. Ordering by that count ascending puts the user with the
                // fewest such pensions first. For example, with A at 3 and B at 0, B is returned.
                // The order among tied users is not fixed.
                string sql = @"SELECT T.USUARIO FROM (
                    SELECT RU.USUARIO, SUM(CASE WHEN P.CODPENSION IS NOT NULL THEN 1 ELSE 0 END) CANTIDAD
                    FROM (
                        SELECT DISTINCT RU.USUARIO 
                        FROM ACCIONOBJETO_TH AO
                        INNER JOIN ROLACCION_TH RA ON AO.CODACCION = RA.CODACCION
                        INNER JOIN ROLUSUARIO_TH RU ON RU.ROL = RA.ROL
                        INNER JOIN USUARIO_TH U ON U.USUARIO = RU.USUARIO
                        WHERE " + this.Motor.Sql.Upper("AO.OBJETO") + " = " + this.Motor.Sql.Upper(this.Motor.Sql.Cadena(objeto)) + @"
                        AND AO.PERMISO = " + this.Motor.Sql.Cadena(permiso) + @"
                        AND U.INACTIVO = 'N'
                    ) RU
                    LEFT JOIN VINCULACION_TPP V ON V.CODVINCULACIONESTADO = 4
                    LEFT JOIN PENSIONADO_TPP PE ON V.NUMVINCULACION = PE.NUMVINCULACION
                    LEFT JOIN PENSION_TPP P ON P.CODPENSION = PE.CODPENSION AND P.USUARIOASIGNADO = RU.USUARIO
                    GROUP BY RU.USUARIO
                ) T
                ORDER BY T.CANTIDAD";

                // Only the first user is read. If no user qualifies, the result is null.
                return contexto.Database.SqlQuery<string>(sql).FirstOrDefault();
            }
        }

        /// <summary>
        /// Seleccionar la útlima vinculación detalle.
        /// </summary>
        /// <param name="numVinculacion">Número de vinculación a buscar.</param>
        /// <param name="incluyeNoConfirmado">Indicador que determina que se debe retornar la vinculación no confirmada.</param>
        /// <returns></returns>
        public VinculacionDet_MPP SeleccionarUltimaVinculacionDet(decimal numVinculacion, bool incluyeNoConfirmado = false, DateTime? fechaCorte = null)
        {
            // This returns the detail whose FECHAINI equals the greatest FECHAINI among qualifying
            // rows of the same vinculación. Rows qualify when they have a start date, have TIPOREG
            // 1 or 2 (plus 4 when incluyeNoConfirmado is true), and start on or before fechaCorte
            // when one is given. For example, with type 1 rows starting in months 1 and 5, a type
            // 4 row starting in month 9 and a cutoff in month 6, the month 5 row is returned.
            // Without the cutoff and with incluyeNoConfirmado set, the month 9 row is returned. If
            // several rows share the latest date, any one of them may be returned.
            using (BDContextoPension contexto = new BDContextoPension(this.Motor))
            {
                return contexto.VinculacionDet_MPP.Where(vd => vd.NUMVINCULACION == numVinculacion 
                    && vd.FECHAINI.HasValue && (vd.TIPOREG == 1 || vd.TIPOREG == 2 || (incluyeNoConfirmado && vd.TIPOREG == 4))
                    && (!fechaCorte.HasValue || fechaCorte >= vd.FECHAINI)
                    && vd.FECHAINI == contexto.VinculacionDet_MPP.Where(x => x.NUMVINCULACION == vd.NUMVINCULACION 
                    && x.FECHAINI.HasValue && (x.TIPOREG == 1 || x.TIPOREG == 2 || (incluyeNoConfirmado && x.TIPOREG == 4))
                    && (!fechaCorte.HasValue || fechaCorte >= x.FECHAINI))
                    .Max(x => x.FECHAINI)).FirstOrDefault();
            }
        }

        /// <summary>
        /// Normalizar las unidades que se retroactivan de las mesadas.
        /// </summary>
        /// <param name="vinculacionDetAnterior">Última vinculación detalle registrada.</param>
        /// <param name="lista">Lista de mesadas</param>
        /// <param name="mesada">Valor de la mesada.</param>
        /// <param name="fechaIniFrecuencia">Fecha de inicio de la frecuencia a procesar.</param>
        public void NormalizarMesadas(VinculacionDet_MPP vinculacionDetAnterior, List<PensionadoMesada> lista, decimal mesada, DateTime fechaIniFrecuencia)
        {
            using (BDContextoPension contexto = new BDContextoPension(this.Motor))
            {
                // The highest existing detail number is read before the transaction starts. New
                // rows take consecutive numbers after it; for example, with a maximum of 7 and two
                // mesadas, the new rows are 8 and 9.
                decimal vinculacionDetInicial = contexto.VinculacionDet_MPP.Where(x => x.NUMVINCULACION == vinculacionDetAnterior.NUMVINCULACION).Max(x => x.VINCULACIONDET);
                using (DbContextTransaction transaction = contexto.Database.BeginTransaction())
                {
                    DateTime ahora = DateTime.Now;
                    // The previous detail is reloaded through this method's own context, so the
                    // changes below are tracked and saved here and not on the caller's object.
                    VinculacionDet_MPP ultimaVD = contexto.VinculacionDet_MPP.FirstOrDefault(x => x.NUMVINCULACION == vinculacionDetAnterior.NUMVINCULACION && x.VINCULACIONDET == vinculacionDetAnterior.VINCULACIONDET);
                    if (ultimaVD != null)
                    {
                        ultimaVD.BASICO = mesada;
                        ultimaVD.FECHAINILIQ = fechaIniFrecuencia;
                        // When retroactive mesadas exist, the previous detail closes the day
                        // before the first listed mesada starts. It becomes TIPOREG 1 and its
                        // liquidation window ends the day before fechaIniFrecuencia. With no
                        // mesadas, a TIPOREG 2 detail keeps an open liquidation end.
                        if (lista != null && lista.Any())
                        {
                            // The first element is used as given. The list is not sorted here, so
                            // it must arrive in date order.
                            ultimaVD.FECHAFIN = lista.FirstOrDefault().FechaIni.AddDays(-1);
                            ultimaVD.FECHAFINLIQ = fechaIniFrecuencia.AddDays(-1);
                            ultimaVD.TIPOREG = 1;
                            ultimaVD.FECHAMODIFICACION = ahora;
                            ultimaVD.USUARIO = this.Motor.Certificado.Usuario;
                        }
                        else if (ultimaVD.TIPOREG == 2)
                        {
                            ultimaVD.FECHAFINLIQ = null;
                        }

                        contexto.SaveChanges();
                    }

                    int cont = 0;
                    // A null list is treated as empty, so only the update of the previous detail
                    // happens.
                    foreach (var item in lista ?? new List<PensionadoMesada>())
                    {
                        cont++;
                        // A fresh read of the latest detail, cut off at the previous detail's
                        // start date, serves as the template for each new row. Its key, dates,
                        // type, amount and audit fields are then overwritten, and the other
                        // columns carry forward.
                        VinculacionDet_MPP reg = this.SeleccionarUltimaVinculacionDet(numVinculacion: vinculacionDetAnterior.NUMVINCULACION, fechaCorte: vinculacionDetAnterior.FECHAINI.Value);
                        reg.VINCULACIONDET = ++vinculacionDetInicial;
                        reg.FECHAINI = item.FechaIni;
                        reg.FECHAFIN = item.FechaFin;
                        reg.FECHAINILIQ = fechaIniFrecuencia;
                        reg.FECHAFINLIQ = fechaIniFrecuencia.AddDays(-1);
                        reg.TIPOREG = 1;
                        reg.BASICO = item.Mesada;
                        reg.FECHACREACION = ahora;
                        reg.FECHAMODIFICACION = ahora;
                        reg.USUARIO = this.Motor.Certificado.Usuario;
                        // Only the last mesada takes the previous detail's original TIPOREG. If
                        // that type is 2, its liquidation end is cleared so it stays open like the
                        // detail it follows; earlier mesadas stay TIPOREG 1 with a closed window.
                        if (cont == lista.Count)
                        {
                            reg.TIPOREG = vinculacionDetAnterior.TIPOREG;
                            if (reg.TIPOREG == 2)
                            {
                                reg.FECHAFINLIQ = null;
                            }
                        }

                        contexto.VinculacionDet_MPP.Add(reg);

                        // Each new row is saved as it is added. The transaction commit below is
                        // what makes the previous-detail update and all new rows permanent
                        // together.
                        contexto.SaveChanges();
                    }

                    transaction.Commit();
                }
            }
        }

        /// <summary>
        /// Obtiene el usuario asignado a un pensionado beneficiario.
        /// </summary>
        /// <param name="enlacePrincipal">Enlace principal</param>
        public string ObtenerUsuarioAsignadoBeneficiario(decimal enlacePrincipal)
        {
            // Every pension that shares the main link is loaded. The first one with a non-blank
            // assigned user, in the order the database returns them, supplies the answer; null
            // means none has a user.
            List<Pension_MPP> lista = _contexto.Pension_MPP.Where(x => x.ENLACEPRINCIPAL == enlacePrincipal).ToList();
            Pension_MPP pension = lista.Where(x => !string.IsNullOrWhiteSpace(x.USUARIOASIGNADO)).FirstOrDefault();
            return pension?.USUARIOASIGNADO;
        }

        /// <summary>
        /// Método que se ejecuta para cerrar la vinculación del pensionado.
        /// </summary>
        /// <param name="numVinculacion">Número de vinculación del pensionado.</param>
        /// <param name="retiroFecha">Fecha de desafiliación.</param>
        /// <param name="retiroFechaLiq">Fecha de liquidación de la desafiliación.</param>
        /// <param name="codActoAdmin">Código del acto administrativo.</param>
        /// <param name="fechaActoAdmin">Fecha del acto administrativo.</param>
        /// <param name="numeroActoAdmin">Número del acto administrativo.</param>
        /// <param name="codCausaRetiro">Causal de retiro.</param>
        /// <param name="retiroConfirmado">Indica que se confirma la desafiliación.</param>
        /// <param name="retiroDesligar">Indica que se desliga al pensionado.</param>
        public void CerrarVinculacion(decimal numVinculacion, DateTime retiroFecha, DateTime retiroFechaLiq, decimal? codActoAdmin, DateTime? fechaActoAdmin, string numeroActoAdmin, decimal codCausaRetiro, string retiroConfirmado, string retiroDesligar)
        {
            //Confirmar el registro de la vinculación.
            Vinculacion_MPP vinculacion = this._contexto.Vinculacion_MPP.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion);
            // There is no transaction here. A missing vinculación makes the call a silent no-op,
            // and otherwise all retirement fields, including the confirm and unlink flags, are
            // overwritten and saved at once.
            if (vinculacion != null)
            {
                vinculacion.RETIROFECHA = retiroFecha;
                vinculacion.RETIROFECHALIQ = retiroFechaLiq;
                vinculacion.RETIROCODACTOADMINISTRATIVO = codActoAdmin;
                vinculacion.RETIROFECHAACTOADMINISTRATIVO = fechaActoAdmin;
                vinculacion.RETIRONUMEROACTOADMINISTRATIVO = numeroActoAdmin;
                vinculacion.CODCAUSARETIRO = codCausaRetiro;
                vinculacion.RETIROCONFIRMADO = retiroConfirmado;
                vinculacion.RETIRODESLIGAR = retiroDesligar;
                this._contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Método que se usa para generar la libranza del pensionado.
        /// </summary>
        /// <param name="listaLibranzas">Libranzas generadas.</param>
        /// <param name="numVinculacion">Número de vinculación del pensionado.</param>
        public void InsertarLibranza(List<NovPeriodica_M> listaLibranzas, decimal numVinculacion)
        {
            // The next sequence comes from the maximum SECUENCIANOVPERIODICA over the whole table,
            // not just this vinculación. Each inserted row pre-increments it; for example, with a
            // maximum of 40, three new rows get 41, 42 and 43. On an empty table the maximum is
            // null, and incrementing a null decimal? leaves it null.
            decimal? secuencia = this._contexto.NovPeriodica_MCL.Max(x => x.SECUENCIANOVPERIODICA);
            // Only this vinculación's rows with ORIGEN 6 and ESTADO "R" count as already present,
            // and they are projected to the three fields used for matching.
            var regExistentes = this._contexto.NovPeriodica_MCL.Where(x => x.NUMVINCULACION == numVinculacion && x.ORIGEN == 6 && x.ESTADO == "R")
                .Select(x => new
                {
                    NUMVINCULACION = x.NUMVINCULACION,
                    CODCONCEPTO = x.CODCONCEPTO,
                    FECHAINI = x.FECHAINI
                }).ToList();
            var regNuevos = new List<NovPeriodica_MCL>();
            foreach (var item in listaLibranzas)
            {
                // A libranza is skipped when an existing row has the same concept and start date.
                // Items repeated inside listaLibranzas itself are not compared with each other.
                var existe = regExistentes.Any(r => r.NUMVINCULACION == numVinculacion && r.CODCONCEPTO == item.CodConcepto && r.FECHAINI == item.FechaIni);
                if (!existe)
                {
                    NovPeriodica_MCL reg = new NovPeriodica_MCL()
                    {
                        NUMVINCULACION = numVinculacion,
                        FECHAINI = item.FechaIni,
                        CODCONCEPTO = item.CodConcepto,
                        FECHAFIN = item.FechaFin,
                        VALOR = item.Valor,
                        ORIGEN = item.Origen,
                        DETORIGEN = item.DetOrigen,
                        VALORTOTAL = item.ValorTotal,
                        VALORACUMULADO = item.ValorAcomulado,
                        FECHACREACION = item.FechaCreacion,
                        ESTADO = item.Estado,
                        SECUENCIANOVPERIODICA = ++secuencia,
                        FECHARADICACION = item.FechaRadicacion,
                        CODACTOADMINISTRATIVO = item.CodActoAdministrativo,
                        ACTOADMINISTRATIVOFECHA = item.ActoAdministrativoFecha,
                        ACTOADMINISTRATIVONUMERO = item.ActoAdministrativoNumero,
                        OBS = item.Obs,
                        INTERVENIDO = item.Intervenido,
                        CODIGOPROCESO = item.CodigoProceso,
                        CODTERCEROINTERVENCION = item.CodTerceroIntervervencion
                    };
                    regNuevos.Add(reg);
                }
            }

            // All new rows are inserted with a single SaveChanges. Nothing is written when every
            // item already existed or the list is empty.
            if (regNuevos.Any())
            {
                this._contexto.NovPeriodica_MCL.AddRange(regNuevos);
                this._contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Retorna los usuarios que pueden confirmar pensiones.
        /// </summary>
        /// <param name="objeto">Objeto a consultar.</param>
        /// <param name="permiso">Permiso a consultar.</param>
        /// <returns>Lista de usuarios.</returns>
        public List<string> UsuarioConfirmarLista(string objeto, string permiso)
        {
            // This is the same permission subquery that BuscarUsuarioAsignar wraps, so a change to
            // how eligible users are chosen must be made in both places.
            string sql = @"SELECT DISTINCT RU.USUARIO 
                FROM ACCIONOBJETO_TH AO
                INNER JOIN ROLACCION_TH RA ON AO.CODACCION = RA.CODACCION
                INNER JOIN ROLUSUARIO_TH RU ON RU.ROL = RA.ROL
                INNER JOIN USUARIO_TH U ON U.USUARIO = RU.USUARIO
                WHERE " + this.Motor.Sql.Upper("AO.OBJETO") + " = " + this.Motor.Sql.Upper(this.Motor.Sql.Cadena(objeto)) + @"
                AND AO.PERMISO = " + this.Motor.Sql.Cadena(permiso) + @"
                AND U.INACTIVO = 'N'";

            return this._contexto.Database.SqlQuery<string>(sql).ToList();
        }

        /// <summary>
        /// Método que se usa para consultar el listado de representantes legales de un pensionado.
        /// </summary>
        /// <param name="numVinculacion">Número de vinculación.</param>
        /// <returns></returns>
        public List<PensionadoRepresentante_MPP> CargarListaRepresentanteLegal(decimal numVinculacion)
        {
            // Only representatives with CODESTADO 1 are returned; an empty list means none
            // matched.
            return this._contexto.PensionadoRepresentante_MPP.Where(x => x.NUMVINCULACION == numVinculacion && x.CODESTADO == 1).ToList();
        }

        public void ActualizarEstadoVinculacion(decimal numVinculacion, decimal codVinculacionEstado, decimal codPrestacion, Motor motorEntidad)
        {
            // The prestación is read through a context on the caller's Motor. The OT prestación is
            // queried only when no pension prestación matches.
            PEPrestacionContexto contexto = new PEPrestacionContexto(motorEntidad);
            PrestacionPension_MPE prestacionPension = contexto.PrestacionPension_MPE.Where(x => x.CODPRESTACION == codPrestacion).FirstOrDefault();
            PrestacionOTPen_MPE prestacionOT = prestacionPension == null ? contexto.PrestacionOTPen_MPE.Where(x => x.CODPRESTACION == codPrestacion).FirstOrDefault() : null;

            List<decimal> ltaVinculaciones = new List<decimal>();
            ltaVinculaciones.Add(numVinculacion);

            // For a pension prestación with CODTIPOPENSION 7, or an OT prestación with
            // CODTIPOPRESTACION 6, the given vinculación is replaced, not extended, by the
            // vinculaciones of every pensionado whose pension carries this prestación code. In
            // every other case only numVinculacion is updated.
            if((prestacionPension != null && prestacionPension.CODTIPOPENSION == 7) ||
                (prestacionOT != null && prestacionOT.CODTIPOPRESTACION == 6))
            {
                ltaVinculaciones = new List<decimal>();
                ltaVinculaciones = this._contexto.Pension_MPP.Join(this._contexto.Pensionado_MPP, p => p.CODPENSION, pe => pe.CODPENSION, (p, pe) => new { p, pe }).Where(x => x.p.CODPRESTACION == codPrestacion).Select(x => x.pe.NUMVINCULACION).ToList();
            }

            // Each vinculación is saved on its own with no enclosing transaction, so a failure
            // part way leaves the earlier ones already changed. Numbers without a vinculación row
            // are skipped.
            foreach (var vinc in ltaVinculaciones)
            {
                var reg = this._contexto.Vinculacion_MPP.FirstOrDefault(x => x.NUMVINCULACION == vinc);
                if (reg != null)
                {
                    reg.CODVINCULACIONESTADO = codVinculacionEstado;
                    this._contexto.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Obtiene el codigo del centro de costo de la vinculacion que esta activa
        /// </summary>
        /// <param name="numVinculacion">Número de vinculación a buscar.</param>
        /// <returns>Codigo del centro de costo.</returns>
        public string ObtenerCodCentroCostoXVinculacion(decimal numVinculacion)
        {
            // Unlike SeleccionarUltimaVinculacionDet with its defaults, this also counts TIPOREG 4
            // and applies no cutoff. The detail with the latest FECHAINI wins, and null is
            // returned when the vinculación has none.
            VinculacionDet_MPP v = _contexto.VinculacionDet_MPP.Where(x => x.NUMVINCULACION == numVinculacion && (x.FECHAINI != null && (x.TIPOREG == 1 || x.TIPOREG == 2 || x.TIPOREG == 4))).OrderByDescending(x => x.FECHAINI).FirstOrDefault();
            return v?.CODCENTROCOSTO;
        }
    }
}
