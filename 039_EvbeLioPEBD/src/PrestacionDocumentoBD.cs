/*
 * Handles data access for the documents attached to an economic benefit (prestación) in four
 * flows: the request, the ruling (fallo), pensions and work orders (OT), plus free-form other
 * documents and per-document observations. Every method works through the one context created in
 * the constructor. Entities returned by the Seleccionar methods therefore stay tracked, and the
 * Actualizar methods change them in place and then call SaveChanges, which also writes any other
 * pending change in that context. Listing methods left-join the document types configured for the
 * benefit with the uploaded rows, so a missing upload shows Existe 0. The Validar methods reduce
 * those lists to one check on mandatory documents. Pension and OT listings also attach, per
 * document, the criteria of a phase derived from the benefit's state, with the recorded Cumple
 * value.
 */
using EVROLIN.HG.BD;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.Particular.PE;
using PrestacionDocumentoFallo_MPE = FendaNo.Modelo.PE.TO.PrestacionDocumentoFallo_MPE_TO;
using PrestacionDocumentoObs_MPE = FendaNo.Modelo.PE.TO.PrestacionDocumentoObs_MPE_TO;
using PresDocOTCriterio_MPE = EvbeLio.PE.Modelo.PresDocOTCriterio_MPE;
using PresDocPenCriterio_MPE = EvbeLio.PE.Modelo.PresDocPenCriterio_MPE;
using CriterioDocPension_MPE = EvbeLio.PE.Modelo.CriterioDocPension_MPE;
using CriterioDocOT_MPE = EvbeLio.PE.Modelo.CriterioDocOT_MPE;
using CriterioDocumento_MPE = EvbeLio.PE.Modelo.CriterioDocumento_MPE;
using CriterioDocumento_M = EvbeLio.PE.Modelo.CriterioDocumento_M;
using PrestacionOT_VPE = EvbeLio.PE.Modelo.PrestacionOT_VPE;
using PrestacionDocumentoPension = EvbeLio.PE.Modelo.PrestacionDocumentoPension;
using PrestacionDocumentoOT = EvbeLio.PE.Modelo.PrestacionDocumentoOT;

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// Motor, inherited from BaseBD, supplies the SQL literal helpers, the configuration reads and
    /// the current user that the methods below use.
    /// </summary>
    public class PrestacionDocumentoBD : EVROLIN.HG.BD.BaseBD
    {
        /// <summary>
        /// One context is shared by every method for the object's lifetime. Dispose sets it to
        /// null, so any call after disposal fails with a NullReferenceException.
        /// </summary>
        private EvbeLio.PE.BD.Contexto.BDContextoPrestacionesEconomicas _contexto;

        public PrestacionDocumentoBD(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD)
        {
            // Built from base.Motor, which the base constructor has already assigned, so the
            // context runs over the same Motor that the raw queries take their Sql helpers from.
            _contexto = new EvbeLio.PE.BD.Contexto.BDContextoPrestacionesEconomicas(base.Motor);
        }

        /// <summary>
        /// Disposes the context only on an explicit dispose, not from a finalizer. The field is
        /// nulled in both cases before the base class releases its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this._contexto.Dispose();
            }
            this._contexto = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Métodos para el caso de solicitud
        /// </summary>
        /// <param name="codPrestacionEconomica"></param>
        public List<PrestacionDocumento> CargarDocumentos(decimal codPrestacionEconomica)
        {
            // Lists every document type configured for the benefit's type, joined with its upload
            // in PRESTACIONDOCUMENTO_TPE. {0} and {1} come from ConvNumber("1") and
            // ConvNumber("0"), and the CASE picks the first when an upload was joined and the
            // second otherwise. {2} is the benefit code formatted straight into the text. The
            // trámite filter keeps only rows of the benefit's own trámite when that trámite is 1.
            // For any other trámite it keeps rows of every trámite of that benefit type. For
            // example, with trámite 2, documents configured for trámite 1 and 2 both appear.
            string query = string.Format(@"
SELECT
PE.CODPRESTACIONECONOMICA
, TT.CODTIPODOCUMENTO
, TD.TIPODOCUMENTO
, TT.ESOBLIGATORIO
, PD.NOMBREORIGINAL
, PD.RUTA
, PD.ESVALIDO
, CASE WHEN PD.CODPRESTACIONECONOMICA IS NOT NULL THEN {0} ELSE {1} END EXISTE
, TD.OBSERVACIONES
FROM TDOCUMENTOXTPRESTACION_TPE TT
INNER JOIN TIPODOCUMENTO_TPE TD ON TD.CODTIPODOCUMENTO = TT.CODTIPODOCUMENTO
INNER JOIN PRESTACIONECONOMICA_TPE PE ON PE.CODPRESTACIONECONOMICA = {2}
LEFT JOIN PRESTACIONDOCUMENTO_TPE PD ON PD.CODTIPODOCUMENTO = TT.CODTIPODOCUMENTO AND PD.CODPRESTACIONECONOMICA = PE.CODPRESTACIONECONOMICA
WHERE TT.CODTIPOPRESTACION = PE.CODTIPOPRESTACION
AND (TT.CODTIPOTRAMITE = PE.CODTIPOTRAMITE OR PE.CODTIPOTRAMITE <> 1)",
            Motor.Sql.ConvNumber("1"), Motor.Sql.ConvNumber("0"), codPrestacionEconomica);
            // Database.SqlQuery maps the result columns by name onto PrestacionDocumento
            // properties. The rows are not tracked by the context, so changes to them are never
            // saved.
            List<PrestacionDocumento> lista = _contexto.Database.SqlQuery<PrestacionDocumento>(query).ToList();
            return lista;
        }

        public PrestacionDocumento_MPE Seleccionar(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            // The benefit code and document type together identify one uploaded document. If none
            // matches, the result is null, and callers that go on to change it must handle that.
            PrestacionDocumento_MPE  modelo = this._contexto.PrestacionDocumento_MPE.FirstOrDefault(x =>
                x.CODPRESTACIONECONOMICA == codPrestacionEconomica
                && x.CODTIPODOCUMENTO == codTipoDocumento);
            return modelo;
        }

        public bool ValidarDocumentosPrestacion(decimal codPrestacionEconomica)
        {
            // Unlike CargarDocumentos, this query requires an exact trámite match and keeps only
            // rows whose ESOBLIGATORIO equals the literal built from "S". It can therefore check
            // fewer documents than the listing shows for benefits whose trámite is not 1.
            string query = string.Format(@"
SELECT
PE.CODPRESTACIONECONOMICA
, TT.CODTIPODOCUMENTO
, TD.TIPODOCUMENTO
, TT.ESOBLIGATORIO
, PD.NOMBREORIGINAL
, PD.RUTA
, CASE WHEN PD.CODPRESTACIONECONOMICA IS NOT NULL THEN {0} ELSE {1} END EXISTE
FROM TDOCUMENTOXTPRESTACION_TPE TT
INNER JOIN TIPODOCUMENTO_TPE TD ON TD.CODTIPODOCUMENTO = TT.CODTIPODOCUMENTO
INNER JOIN PRESTACIONECONOMICA_TPE PE ON PE.CODPRESTACIONECONOMICA = {2}
LEFT JOIN PRESTACIONDOCUMENTO_TPE PD ON PD.CODTIPODOCUMENTO = TT.CODTIPODOCUMENTO AND PD.CODPRESTACIONECONOMICA = PE.CODPRESTACIONECONOMICA
WHERE TT.CODTIPOPRESTACION = PE.CODTIPOPRESTACION
AND TT.CODTIPOTRAMITE = PE.CODTIPOTRAMITE
AND TT.ESOBLIGATORIO = {3}",
            Motor.Sql.ConvNumber("1"), Motor.Sql.ConvNumber("0"), codPrestacionEconomica, Motor.Sql.Cadena("S"));
            List<PrestacionDocumento> lista = _contexto.Database.SqlQuery<PrestacionDocumento>(query).ToList();
            // Returns false as soon as one mandatory document has Existe 0. When no mandatory
            // documents are configured, the list is empty and the result is true.
            bool resultado = !lista.Any(x => x.Existe.Equals(0));
            return resultado;
        }

        public decimal ObtenerConsecutivoObservaciones()
        {
            // An empty table starts the sequence at 1. Otherwise the next key is the current
            // maximum plus one, for example maximum 41 gives 42.
            decimal numero = 0;
            if (this._contexto.PrestacionDocumentoObs_MPE.Any())
                numero = this._contexto.PrestacionDocumentoObs_MPE.Max(x => x.CODPRESTACIONDOCUMENTOOBS);
            return numero + 1;
        }

        public List<PrestacionDocumentoObs_MPE> SeleccionarObservaciones(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            // Returns every observation recorded for that document of the benefit, in the order
            // the database returns them, or an empty list.
            List<PrestacionDocumentoObs_MPE> lista = this._contexto.PrestacionDocumentoObs_MPE.Where(x =>
                x.CODPRESTACIONECONOMICA == codPrestacionEconomica
                && x.CODTIPODOCUMENTO == codTipoDocumento).ToList();
            return lista;
        }

        public void Insertar(PrestacionDocumento_MPE modelo)
        {
            // No key is generated here. The caller must fill CODPRESTACIONECONOMICA and
            // CODTIPODOCUMENTO before calling, and SaveChanges writes the row immediately.
            this._contexto.PrestacionDocumento_MPE.Add(modelo);
            this._contexto.SaveChanges();
        }

        public void InsertarObservaciones(PrestacionDocumentoObs_MPE modelo)
        {
            // The key, timestamp and user are always overwritten here, so any values the caller
            // set on them are ignored. The user comes from the certificate held by Motor.
            modelo.CODPRESTACIONDOCUMENTOOBS = this.ObtenerConsecutivoObservaciones();
            modelo.FECHA = DateTime.Now;
            modelo.USUARIO = this.Motor.Certificado.Usuario;
            this._contexto.PrestacionDocumentoObs_MPE.Add(modelo);
            this._contexto.SaveChanges();
        }

        public void Eliminar(decimal codPrestacionEconomica, decimal codTipoDocumento) 
        {
            // A missing row is not an error: the method simply returns without calling
            // SaveChanges.
            PrestacionDocumento_MPE modelo = Seleccionar(codPrestacionEconomica, codTipoDocumento);
            if (modelo != null)
            {
                this._contexto.PrestacionDocumento_MPE.Remove(modelo);
                this._contexto.SaveChanges();
            }
        }

        public void ActualizarEsValido(decimal codPrestacionEconomica, decimal codTipoDocumento, string esValido)
        {                              
            // This method expects the document to exist. When Seleccionar returns null, the
            // assignment throws before anything is saved. The change is persisted because the
            // entity is tracked by the shared context.
            var modelo = Seleccionar(codPrestacionEconomica, codTipoDocumento);
            modelo.ESVALIDO = esValido;
            this._contexto.SaveChanges();
        }

        /// <summary>
        /// Otro documento
        /// </summary>
        public List<PrestacionOtroDocumento_MPE >SeleccionarOtroDocumentoLista(decimal codPrestacionEconomica, string ruta="Entidad")
        {
            // ruta defaults to "Entidad", so callers that omit it get only documents whose RUTA
            // equals that value. Ordering by the consecutive key returns them in insertion order.
            List<PrestacionOtroDocumento_MPE> lista = this._contexto.PrestacionOtroDocumento_MPE.Where(x =>
                x.CODPRESTACIONECONOMICA == codPrestacionEconomica && x.RUTA == ruta)
                    .OrderBy(x => x.CODPRESTACIONOTRODOCUMENTO).ToList();
            return lista;
        }

        public void InsertarOtroDocumento(PrestacionOtroDocumento_MPE modelo)
        {
            // The same max-plus-one scheme as the observations: with no rows the first key is 1.
            // The key assigned here replaces any value already on the model.
            decimal contador = 0;
            if (this._contexto.PrestacionOtroDocumento_MPE.Any())
                contador = this._contexto.PrestacionOtroDocumento_MPE.Max(x => x.CODPRESTACIONOTRODOCUMENTO);
            contador++;
            modelo.CODPRESTACIONOTRODOCUMENTO = contador;
            this._contexto.PrestacionOtroDocumento_MPE.Add(modelo);
            this._contexto.SaveChanges();
        }

        public PrestacionOtroDocumento_MPE SeleccionarOtroDocumento(decimal codPrestacionOtroDocumento) 
        {
            PrestacionOtroDocumento_MPE modelo = _contexto.PrestacionOtroDocumento_MPE.FirstOrDefault(x =>
                x.CODPRESTACIONOTRODOCUMENTO == codPrestacionOtroDocumento);
            return modelo;
        }

        public void EliminarOtroDocumento(decimal codPrestacionOtroDocumento)
        {
            // The row is looked up by its key alone. An unknown key leaves the table unchanged and
            // skips SaveChanges.
            PrestacionOtroDocumento_MPE modelo = this._contexto.PrestacionOtroDocumento_MPE.FirstOrDefault(x =>
                x.CODPRESTACIONOTRODOCUMENTO == codPrestacionOtroDocumento);
            if (modelo != null)
            {
                this._contexto.PrestacionOtroDocumento_MPE.Remove(modelo);
                this._contexto.SaveChanges();
            }
        }

        public List<TipoOtroDocumento_MPE> SeleccionarTipoOtroDocumentoLista()
        {
            // Returns the whole catalogue of other-document types without filtering or ordering.
            List<TipoOtroDocumento_MPE> lista = this._contexto.TipoOtroDocumento_MPE.ToList();
            return lista;
        }

        /// <summary>
        /// Métodos para caso de Fallo
        /// </summary>
        /// <param name="codPrestacionEconomica"></param>
        public List<PrestacionDocumento> CargarDocumentosFallo(decimal codPrestacionEconomica)
        {
            // This mirrors CargarDocumentos for the ruling case. Configuration comes from
            // TDOCUMENTOXTRAMITE_TPE, which is filtered by trámite only, not by benefit type, and
            // uploads come from PRESTACIONFALLODOC_TPE. EXISTE follows the same ConvNumber rule.
            string query = string.Format(@"
            SELECT
            PE.CODPRESTACIONECONOMICA
            , TT.CODTIPODOCUMENTO
            , TD.TIPODOCUMENTO
            , TT.ESOBLIGATORIO
            , PD.NOMBREORIGINAL
            , PD.RUTA
            , PD.ESVALIDO
            , CASE WHEN PD.CODPRESTACIONECONOMICA IS NOT NULL THEN {0} ELSE {1} END EXISTE
            , TD.OBSERVACIONES
            FROM TDOCUMENTOXTRAMITE_TPE TT
            INNER JOIN TIPODOCUMENTO_TPE TD ON TD.CODTIPODOCUMENTO = TT.CODTIPODOCUMENTO
            INNER JOIN PRESTACIONECONOMICA_TPE PE ON PE.CODPRESTACIONECONOMICA = {2}
            LEFT JOIN PRESTACIONFALLODOC_TPE PD ON PD.CODTIPODOCUMENTO = TT.CODTIPODOCUMENTO AND PD.CODPRESTACIONECONOMICA = PE.CODPRESTACIONECONOMICA
            WHERE TT.CODTIPOTRAMITE = PE.CODTIPOTRAMITE",
            Motor.Sql.ConvNumber("1"), Motor.Sql.ConvNumber("0"), codPrestacionEconomica);
            List<PrestacionDocumento> lista = _contexto.Database.SqlQuery<PrestacionDocumento>(query).ToList();
            return lista;
        }

        public PrestacionDocumentoFallo_MPE SeleccionarFallo(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            // The key pair matches CargarDocumentosFallo's left join, so a document listed with
            // Existe 1 is found here.
            PrestacionDocumentoFallo_MPE modelo = this._contexto.PrestacionDocumentoFallo_MPE.FirstOrDefault(x =>
                x.CODPRESTACIONECONOMICA == codPrestacionEconomica
                && x.CODTIPODOCUMENTO == codTipoDocumento);
            return modelo;
        }

        public bool ValidarDocumentosFallo(decimal codPrestacionEconomica)
        {
            // Keeps only the mandatory ruling documents of the benefit's trámite. The list is then
            // reduced to a single yes or no.
            string query = string.Format(@"
SELECT
PE.CODPRESTACIONECONOMICA
, TT.CODTIPODOCUMENTO
, TD.TIPODOCUMENTO
, TT.ESOBLIGATORIO
, PD.NOMBREORIGINAL
, PD.RUTA
, CASE WHEN PD.CODPRESTACIONECONOMICA IS NOT NULL THEN {0} ELSE {1} END EXISTE
FROM TDOCUMENTOXTRAMITE_TPE TT
INNER JOIN TIPODOCUMENTO_TPE TD ON TD.CODTIPODOCUMENTO = TT.CODTIPODOCUMENTO
INNER JOIN PRESTACIONECONOMICA_TPE PE ON PE.CODPRESTACIONECONOMICA = {2}
LEFT JOIN PRESTACIONFALLODOC_TPE PD ON PD.CODTIPODOCUMENTO = TT.CODTIPODOCUMENTO AND PD.CODPRESTACIONECONOMICA = PE.CODPRESTACIONECONOMICA
WHERE TT.CODTIPOTRAMITE = PE.CODTIPOTRAMITE
AND TT.ESOBLIGATORIO = {3}",
            Motor.Sql.ConvNumber("1"), Motor.Sql.ConvNumber("0"), codPrestacionEconomica, Motor.Sql.Cadena("S"));
            List<PrestacionDocumento> lista = _contexto.Database.SqlQuery<PrestacionDocumento>(query).ToList();
            // List.Exists gives the same result as Any in ValidarDocumentosPrestacion: true when
            // no mandatory row has Existe 0, including when there are none.
            bool resultado = !lista.Exists(x => x.Existe.Equals(0));
            return resultado;
        }

        public void InsertarFallo(PrestacionDocumentoFallo_MPE modelo)
        {
            this._contexto.PrestacionDocumentoFallo_MPE.Add(modelo);
            this._contexto.SaveChanges();
        }

        public void EliminarFallo(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            // Deletion is skipped silently when no ruling document matches the pair.
            PrestacionDocumentoFallo_MPE modelo = SeleccionarFallo(codPrestacionEconomica, codTipoDocumento);
            if (modelo != null)
            {
                this._contexto.PrestacionDocumentoFallo_MPE.Remove(modelo);
                this._contexto.SaveChanges();
            }
        }

        public void ActualizarEsValidoFallo(decimal codPrestacionEconomica, decimal codTipoDocumento, string esValido)
        {
            // This method throws when the ruling document does not exist, because SeleccionarFallo
            // then returns null.
            var modelo = SeleccionarFallo(codPrestacionEconomica, codTipoDocumento);
            modelo.ESVALIDO = esValido;
            this._contexto.SaveChanges();
        }

        /// <summary>
        /// Métodos para el caso de PENSIONES
        /// </summary>
        public void InsertarPrestacionDocPension(PrestacionDocPension_MPE modelo)
        {
            // The caller supplies the full key (CODPRESTACION and CODTIPODOCUMENTOPRE) and every
            // other column. The row is written at once.
            this._contexto.PrestacionDocPension_MPE.Add(modelo);
            this._contexto.SaveChanges();
        }

        public PrestacionDocPension_MPE SeleccionarPrestacionDocPension(decimal codPrestacion, decimal codTipoDocumento)
        {
            // Pension documents are keyed by CODPRESTACION and CODTIPODOCUMENTOPRE, not by the
            // economic benefit code used in the request and ruling methods.
            PrestacionDocPension_MPE modelo = this._contexto.PrestacionDocPension_MPE.FirstOrDefault(x =>
                x.CODPRESTACION== codPrestacion
                && x.CODTIPODOCUMENTOPRE == codTipoDocumento);
            return modelo;
        }

        public void EliminarPrestacionDocPension(decimal codPrestacion, decimal codTipoDocumento)
        {
            // Reuses the lookup above, so an unknown pair deletes nothing and saves nothing.
            PrestacionDocPension_MPE modelo = this.SeleccionarPrestacionDocPension(codPrestacion, codTipoDocumento);
            if (modelo != null)
            {
                this._contexto.PrestacionDocPension_MPE.Remove(modelo);
                this._contexto.SaveChanges();
            }
        }

        public decimal ObtenerConsecutivoObservacionesPre()
        {
            // This is a separate sequence from ObtenerConsecutivoObservaciones and counts from 1
            // over PrestacionDocObs_MPE.
            decimal numero = 0;
            if (this._contexto.PrestacionDocObs_MPE.Any())
                numero = this._contexto.PrestacionDocObs_MPE.Max(x => x.CODPRESTACIONDOCOBS);
            return numero + 1;
        }

        public void InsertarObservacionesPre(PrestacionDocObs_MPE modelo)
        {
            // As with InsertarObservaciones, the key, date and user are always set here and
            // override the caller's values.
            modelo.CODPRESTACIONDOCOBS = this.ObtenerConsecutivoObservacionesPre();
            modelo.FECHA = DateTime.Now;
            modelo.USUARIO = this.Motor.Certificado.Usuario;
            this._contexto.PrestacionDocObs_MPE.Add(modelo);
            this._contexto.SaveChanges();
        }

        public List<PrestacionDocObs_MPE> SeleccionarObservacionesPre(decimal codPrestacion, decimal codTipoDocumento)
        {
            // Returns all pension observations for the document, or an empty list when none exist.
            List<PrestacionDocObs_MPE> lista = this._contexto.PrestacionDocObs_MPE.Where(x =>
                x.CODPRESTACION == codPrestacion
                && x.CODTIPODOCUMENTOPRE == codTipoDocumento).ToList();
            return lista;
        }

        /// <summary>
        /// Lista de criterios de documentos de pension
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="codTipoDocumento"></param>
        /// <param name="listaIdCriterios"></param>
        /// <returns></returns>
        public List<PresDocPenCriterio_MPE> SeleccionarDocPenCriterio(decimal codPrestacion, decimal codTipoDocumento, List<decimal> listaIdCriterios, decimal fase)
        {
            // Contains on listaIdCriterios becomes a set filter in the query. An empty id list
            // therefore matches nothing and returns an empty list. Only rows of the given phase
            // are returned.
            List<PresDocPenCriterio_MPE> lista = this._contexto.PresDocPenCriterio_MPE.Where(x =>
                x.CODPRESTACION == codPrestacion
                && x.CODTIPODOCUMENTOPRE == codTipoDocumento
                && x.FASE == fase
                && listaIdCriterios.Contains(x.CODCRITERIODOCUMENTO)).ToList();
            return lista;
        }

        /// <summary>
        /// Actualiza el campo Cumple en la tabla PRESDOCPENCRITERIO_TPE
        /// </summary>
        /// <param name="modelo"></param>
        public void ActualizarCumplePension(PresDocPenCriterio_MPE modelo, string Cumple)
        {
            // Only the key fields of modelo are used, to find the tracked row. Its own CUMPLE is
            // ignored, and the row is updated with the Cumple argument. If no row exists for that
            // key and phase, doc is null and the assignment throws, so InsertarCumplePension must
            // have run first.
            var doc = SeleccionarCumplePension(modelo.CODPRESTACION, modelo.CODTIPODOCUMENTOPRE, modelo.CODCRITERIODOCUMENTO, modelo.FASE);
            doc.CUMPLE = Cumple;
            this._contexto.SaveChanges();
        }

        /// <summary>
        /// Selecciona el campo Cumple con base en llave primaria de tabla PRESDOCPENCRITERIO_TPE
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="codTipoDocumento"></param>
        /// <param name="codCriterio"></param> 
        /// <returns></returns>
        public PresDocPenCriterio_MPE SeleccionarCumplePension(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase)
        {
            // The four fields, including FASE, identify one recorded criterion. The same criterion
            // can therefore hold a different Cumple in each phase.
            PresDocPenCriterio_MPE modelo = this._contexto.PresDocPenCriterio_MPE.FirstOrDefault(x =>
                x.CODPRESTACION == codPrestacion
                && x.CODTIPODOCUMENTOPRE == codTipoDocumento
                && x.CODCRITERIODOCUMENTO == codCriterio
                && x.FASE == fase);
            return modelo;
        }

        public void InsertarCumplePension(PresDocPenCriterio_MPE modelo)
        {
            // The caller provides the whole composite key and the Cumple value. No duplicate check
            // is made before saving.
            this._contexto.PresDocPenCriterio_MPE.Add(modelo);
            this._contexto.SaveChanges();
        }

        public void ActualizarDocumentoEsValido(decimal codPrestacion, decimal codTipoDocumento, string esValido)
        {
            // This repeats the lookup of SeleccionarPrestacionDocPension. A missing document makes
            // the assignment throw.
            var modelo = this._contexto.PrestacionDocPension_MPE.FirstOrDefault(x =>
                x.CODPRESTACION == codPrestacion
                && x.CODTIPODOCUMENTOPRE == codTipoDocumento);
            modelo.ESVALIDO = esValido;
            this._contexto.SaveChanges();
        }

        public decimal ObtenerFasePension(decimal codPrestacion)
        {
            // The benefit must have a pension row. Otherwise FirstOrDefault returns null and
            // reading the state throws before any configuration is read.
            var codEstadoPension = this._contexto.PrestacionPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion).CODESTADOPRESTACIONPENSION;

            // Each phase list is read from configuration under its PREPEN key, with the literal
            // list passed as the second argument. It is split on commas, and any entry that does
            // not parse as a decimal is dropped rather than failing the call.
            List<decimal> listaFase1 = Motor.LeerConfiguracion2EF("PREPEN_FASE_1", "1,2,4")
                .Split(',').Select(x =>
                {
                    decimal caso = 0;
                    bool conversion = decimal.TryParse(x, out caso);
                    if (!conversion) return new decimal?();
                    return caso;
                }).Where(x => x.HasValue).Select(x => x.Value).ToList();

            List<decimal> listaFase2 = Motor.LeerConfiguracion2EF("PREPEN_FASE_2", "3,5,17,19")
                .Split(',').Select(x =>
                {
                    decimal caso = 0;
                    bool conversion = decimal.TryParse(x, out caso);
                    if (!conversion) return new decimal?();
                    return caso;
                }).Where(x => x.HasValue).Select(x => x.Value).ToList();

            List<decimal> listaFase3 = Motor.LeerConfiguracion2EF("PREPEN_FASE_3", "12,22")
                .Split(',').Select(x =>
                {
                    decimal caso = 0;
                    bool conversion = decimal.TryParse(x, out caso);
                    if (!conversion) return new decimal?();
                    return caso;
                }).Where(x => x.HasValue).Select(x => x.Value).ToList();

            // The phases are tested in order 1, 2, 3, so a state listed in several lists takes the
            // lowest phase. With the literal lists, state 5 is not in 1,2,4 but is in 3,5,17,19,
            // giving phase 2. State 7 is in none and gives 0.
            if (listaFase1.Contains(codEstadoPension)) return 1;
            else if (listaFase2.Contains(codEstadoPension)) return 2;
            else if (listaFase3.Contains(codEstadoPension)) return 3;
            else return 0;
        }

        /// <summary>
        /// Métodos para el caso de ORDEN DE TRABAJO
        /// </summary>
        /// <param name="codPrestacion"></param>
        public decimal ObtenerFaseOT(decimal codPrestacion)
        {
            // This reads the OT view rather than the pension table. A benefit without an OT row
            // makes this line throw, which is why CargarDocumentosOT calls this method only after
            // finding one.
            var codEstadoPension = this._contexto.PrestacionOT_VPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion).CODESTADOPRESTACION;

            // This is the same parsing as ObtenerFasePension, but under the PREOT configuration
            // keys. The two flows can therefore map states to phases independently.
            List<decimal> listaFase1 = Motor.LeerConfiguracion2EF("PREOT_FASE_1", "1,2,4")
                .Split(',').Select(x =>
                {
                    decimal caso = 0;
                    bool conversion = decimal.TryParse(x, out caso);
                    if (!conversion) return new decimal?();
                    return caso;
                }).Where(x => x.HasValue).Select(x => x.Value).ToList();

            List<decimal> listaFase2 = Motor.LeerConfiguracion2EF("PREOT_FASE_2", "3,5,17,19")
                .Split(',').Select(x =>
                {
                    decimal caso = 0;
                    bool conversion = decimal.TryParse(x, out caso);
                    if (!conversion) return new decimal?();
                    return caso;
                }).Where(x => x.HasValue).Select(x => x.Value).ToList();

            List<decimal> listaFase3 = Motor.LeerConfiguracion2EF("PREOT_FASE_3", "12,22")
                .Split(',').Select(x =>
                {
                    decimal caso = 0;
                    bool conversion = decimal.TryParse(x, out caso);
                    if (!conversion) return new decimal?();
                    return caso;
                }).Where(x => x.HasValue).Select(x => x.Value).ToList();

            // The first match wins, checked in order 1, 2, 3. Any state absent from all three
            // lists yields phase 0.
            if (listaFase1.Contains(codEstadoPension)) return 1;
            else if (listaFase2.Contains(codEstadoPension)) return 2;
            else if (listaFase3.Contains(codEstadoPension)) return 3;
            else return 0;
        }

        public void InsertarPrestacionDocOT(PrestacionDocOT_MPE modelo)
        {
            // The caller sets the full key and columns. The row is saved immediately.
            this._contexto.PrestacionDocOT_MPE.Add(modelo);
            this._contexto.SaveChanges();
        }

        public PrestacionDocOT_MPE SeleccionarPrestacionDocOT(decimal codPrestacion, decimal codTipoDocumento)
        {
            // Keyed like the pension documents, by benefit and document type, but read from the OT
            // document table.
            PrestacionDocOT_MPE modelo = this._contexto.PrestacionDocOT_MPE.FirstOrDefault(x =>
                x.CODPRESTACION == codPrestacion
                && x.CODTIPODOCUMENTOPRE == codTipoDocumento);
            return modelo;
        }

        public PresDocOTCriterio_MPE SeleccionarCumpleOT(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase)
        {
            // FASE is part of the key, so Cumple is kept per phase, the same as for pensions.
            PresDocOTCriterio_MPE modelo = this._contexto.PresDocOTCriterio_MPE.FirstOrDefault(x =>
                x.CODPRESTACION == codPrestacion
                && x.CODTIPODOCUMENTOPRE == codTipoDocumento
                && x.CODCRITERIODOCUMENTO == codCriterio
                && x.FASE == fase);
                return modelo;
        }

        public List<PresDocOTCriterio_MPE> SeleccionarDocOTCriterio(decimal codPrestacion, decimal codTipoDocumento, List<decimal> listaIdCriterios, decimal fase)
        {
            // Set filter on the given criterion ids within one phase. An empty id list returns
            // nothing.
            List<PresDocOTCriterio_MPE> lista = this._contexto.PresDocOTCriterio_MPE.Where(x =>
                x.CODPRESTACION == codPrestacion
                && x.CODTIPODOCUMENTOPRE == codTipoDocumento
                && x.FASE == fase
                && listaIdCriterios.Contains(x.CODCRITERIODOCUMENTO)).ToList();
            return lista;
        }
        public void EliminarPrestacionDocOT(decimal codPrestacion, decimal codTipoDocumento)
        {
            // Unknown pairs are ignored, and SaveChanges runs only when a row was removed.
            PrestacionDocOT_MPE modelo = this.SeleccionarPrestacionDocOT(codPrestacion, codTipoDocumento);
            if (modelo != null)
            {
                this._contexto.PrestacionDocOT_MPE.Remove(modelo);
                this._contexto.SaveChanges();
            }
        }

        public void ActualizarCumpleOT(PresDocOTCriterio_MPE modelo, string Cumple)
        {
            // The row is located by modelo's key fields and updated with the Cumple argument. A
            // missing row makes the assignment throw.
            var doc = this.SeleccionarCumpleOT(modelo.CODPRESTACION, modelo.CODTIPODOCUMENTOPRE, modelo.CODCRITERIODOCUMENTO, modelo.FASE);
            doc.CUMPLE = Cumple;
            this._contexto.SaveChanges();
        }

        public void ActualizarDocumentoEsValidoOT(decimal codPrestacion, decimal codTipoDocumento, string esValido)
        {
            // The OT document must already exist. A null lookup makes the assignment throw.
            var modelo = this._contexto.PrestacionDocOT_MPE.FirstOrDefault(x =>
                x.CODPRESTACION == codPrestacion
                && x.CODTIPODOCUMENTOPRE == codTipoDocumento);
            modelo.ESVALIDO = esValido;
            this._contexto.SaveChanges();
        }

        public void InsertarCumpleOT(PresDocOTCriterio_MPE modelo)
        {
            // Adds a new criterion result row. ActualizarCumpleOT changes it afterwards.
            this._contexto.PresDocOTCriterio_MPE.Add(modelo);
            this._contexto.SaveChanges();
        }

        /// <summary>
        /// Documentos configurados para el tipo de pensión (el dado o el de la prestación) y el trámite de la prestación,
        /// con el archivo cargado (Existe 1) o no (Existe 0). Con fase, cada documento trae sus criterios de esa fase y lo
        /// que se registró de cada uno.
        /// </summary>
        public List<PrestacionDocumentoPension> CargarDocumentosPension(decimal codPrestacion, decimal? codTipoPension = null, decimal? fase = null, decimal? codTipoPenConversion = null)
        {
            // Without a pension row there is nothing to configure against, so an empty list is
            // returned instead of an exception.
            var pension = this._contexto.PrestacionPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            if (pension == null)
                return new List<PrestacionDocumentoPension>();
            // An explicit pension type overrides the benefit's own. The trámite, however, always
            // comes from the benefit.
            decimal tipoPension = codTipoPension ?? pension.CODTIPOPENSION;

            // The join into documents with DefaultIfEmpty is a left join, so configured types
            // without an upload still appear with pd null. Uploads are pre-filtered to this
            // benefit before the join so that other benefits' files never match.
            var lista = (from tt in this._contexto.TDocumentoXTPension_MPE
                         join td in this._contexto.TipoDocumentoPre_MPE on tt.CODTIPODOCUMENTOPRE equals td.CODTIPODOCUMENTOPRE
                         join pd in this._contexto.PrestacionDocPension_MPE.Where(x => x.CODPRESTACION == codPrestacion) on tt.CODTIPODOCUMENTOPRE equals pd.CODTIPODOCUMENTOPRE into documentos
                         from pd in documentos.DefaultIfEmpty()
                         where tt.CODTIPOPENSION == tipoPension && tt.CODTIPOTRAMITEPENSION == pension.CODTIPOTRAMITEPENSION
                         && (codTipoPenConversion.HasValue ? tt.CODTIPOPENCONVERTIR == codTipoPenConversion : tt.CODTIPOPENCONVERTIR == null)
                         select new { tt, td, pd }).ToList();

            // The projection runs in memory over the materialized rows. Null-conditional reads are
            // therefore allowed, and pd null gives null file fields and Existe 0.
            return lista.Select(x => new PrestacionDocumentoPension
            {
                CodPrestacion = codPrestacion,
                CodEstadoPrestacion = pension.CODESTADOPRESTACIONPENSION,
                CodTipoDocumento = x.tt.CODTIPODOCUMENTOPRE,
                TipoDocumento = x.td.TIPODOCUMENTOPRE,
                EsObligatorio = x.tt.ESOBLIGATORIO,
                NombreOriginal = x.pd?.NOMBREORIGINAL,
                Ruta = x.pd?.RUTA,
                EsValido = x.pd?.ESVALIDO,
                Existe = x.pd != null ? 1 : 0,
                Observaciones = x.td.OBSERVACIONES,
                NombreFase = fase?.ToString(),
                CodTipoPenConvertir = x.tt.CODTIPOPENCONVERTIR,
                Criterios = fase.HasValue
                    ? (from c in this._contexto.CriterioDocPension_MPE
                       join cd in this._contexto.CriterioDocumento_MPE on c.CODCRITERIODOCUMENTO equals cd.CODCRITERIODOCUMENTO
                       where c.CODTDOCUMENTOXTPENSION == x.tt.CODTDOCUMENTOXTPENSION && c.FASE == fase.Value
                       select new CriterioDocumento_M
                       {
                           CodCriterioDocumento = cd.CODCRITERIODOCUMENTO,
                           CriterioDocumento = cd.CRITERIODOCUMENTO,
                           Cumple = this._contexto.PresDocPenCriterio_MPE.Where(y => y.CODPRESTACION == codPrestacion && y.CODTIPODOCUMENTOPRE == x.tt.CODTIPODOCUMENTOPRE && y.CODCRITERIODOCUMENTO == cd.CODCRITERIODOCUMENTO && y.FASE == fase.Value).Select(y => y.CUMPLE).FirstOrDefault()
                       }).ToList()
                    : new List<CriterioDocumento_M>()
            }).ToList();
        }

        /// <summary>
        /// Verdadero si cada documento obligatorio configurado para la pensión de la prestación está cargado
        /// </summary>
        public bool ValidarDocumentosPrestacionPension(decimal codPrestacion, decimal? codTipoPension = null, decimal? codTipoPenConversion = null)
        {
            // Passes a null phase so no criteria are loaded. The result is true when no document
            // with EsObligatorio "S" has Existe 0, and also when the benefit has no pension row,
            // since the list is then empty.
            return !CargarDocumentosPension(codPrestacion, codTipoPension, null, codTipoPenConversion).Any(x => x.EsObligatorio == "S" && x.Existe == 0);
        }

        /// <summary>
        /// Criterios de la fase para el tipo de documento según la configuración (tipo de pensión y trámite) de la prestación
        /// </summary>
        public List<CriterioDocPension_MPE> SeleccionarCriterioDocPension(decimal codPrestacion, decimal codTipoDocumento, decimal fase)
        {
            // The configuration is matched on the benefit's own pension type and trámite through
            // an anonymous-type key whose member names coincide on both sides. CODTIPOPENCONVERTIR
            // is not filtered, so criteria from configuration rows with any conversion value for
            // that document type are all returned.
            return (from p in this._contexto.PrestacionPension_MPE
                    join tt in this._contexto.TDocumentoXTPension_MPE on new { p.CODTIPOPENSION, p.CODTIPOTRAMITEPENSION } equals new { tt.CODTIPOPENSION, tt.CODTIPOTRAMITEPENSION }
                    join c in this._contexto.CriterioDocPension_MPE on tt.CODTDOCUMENTOXTPENSION equals c.CODTDOCUMENTOXTPENSION
                    where p.CODPRESTACION == codPrestacion && tt.CODTIPODOCUMENTOPRE == codTipoDocumento && c.FASE == fase
                    select c).ToList();
        }

        /// <summary>
        /// Documentos configurados para el tipo de prestación padre, tipo de prestación y trámite (los dados o los de la
        /// prestación OT), con el archivo cargado (Existe 1) o no (Existe 0) y los criterios de la fase actual
        /// </summary>
        public List<PrestacionDocumentoOT> CargarDocumentosOT(decimal codPrestacion, decimal? codTipoPrestacionPadre = null, decimal? codTipoPrestacion = null, decimal? codTipoTramite = null)
        {
            // The benefit may be absent from the OT view. The null-conditional reads then fall
            // back to 0 unless the caller passed explicit values.
            var prestacion = this._contexto.PrestacionOT_VPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            decimal tipoPadre = codTipoPrestacionPadre ?? prestacion?.CODTIPOPRESTACIONPADRE ?? 0;
            decimal tipoPrestacion = codTipoPrestacion ?? prestacion?.CODTIPOPRESTACION ?? 0;
            decimal tipoTramite = codTipoTramite ?? prestacion?.CODTIPOTRAMITE ?? 0;
            // ObtenerFaseOT is called only when the OT row exists, because it dereferences that
            // row. Without the row the phase is 0.
            decimal fase = prestacion == null ? 0 : ObtenerFaseOT(codPrestacion);

            // This is a left join of the OT configuration with this benefit's uploads, so every
            // configured document type for the padre, type and trámite combination appears once
            // per matching upload, or once with pd null.
            var lista = (from cf in this._contexto.PrestacionOTConfigDoc_MPE
                         join td in this._contexto.TipoDocumentoPre_MPE on cf.CODTIPODOCUMENTOPRE equals td.CODTIPODOCUMENTOPRE
                         join pd in this._contexto.PrestacionDocOT_MPE.Where(x => x.CODPRESTACION == codPrestacion) on cf.CODTIPODOCUMENTOPRE equals pd.CODTIPODOCUMENTOPRE into documentos
                         from pd in documentos.DefaultIfEmpty()
                         where cf.CODTIPOPRESTACIONPADRE == tipoPadre && cf.CODTIPOPRESTACION == tipoPrestacion && cf.CODTIPOTRAMITE == tipoTramite
                         select new { cf, td, pd }).ToList();

            // Materialized rows are projected in memory. A missing benefit gives
            // CodEstadoPrestacion 0, and NombreFase always holds the phase number as text, "0"
            // included.
            return lista.Select(x => new PrestacionDocumentoOT
            {
                CodPrestacion = codPrestacion,
                CodEstadoPrestacion = prestacion?.CODESTADOPRESTACION ?? 0,
                CodTipoDocumento = x.cf.CODTIPODOCUMENTOPRE,
                TipoDocumento = x.td.TIPODOCUMENTOPRE,
                EsObligatorio = x.cf.ESOBLIGATORIO,
                NombreOriginal = x.pd?.NOMBREORIGINAL,
                Ruta = x.pd?.RUTA,
                EsValido = x.pd?.ESVALIDO,
                Existe = x.pd != null ? 1 : 0,
                Observaciones = x.td.OBSERVACIONES,
                NombreFase = fase.ToString(),
                Criterios = (from c in this._contexto.CriterioDocOT_MPE
                             join cd in this._contexto.CriterioDocumento_MPE on c.CODCRITERIODOCUMENTO equals cd.CODCRITERIODOCUMENTO
                             where c.CODPRESTACIONOTCONFIG == x.cf.CODPRESTACIONOTCONFIG && c.FASE == fase
                             select new CriterioDocOT_M
                             {
                                 CodCriterioDocumento = cd.CODCRITERIODOCUMENTO,
                                 CriterioDocumento = cd.CRITERIODOCUMENTO,
                                 Cumple = this._contexto.PresDocOTCriterio_MPE.Where(y => y.CODPRESTACION == codPrestacion && y.CODTIPODOCUMENTOPRE == x.cf.CODTIPODOCUMENTOPRE && y.CODCRITERIODOCUMENTO == cd.CODCRITERIODOCUMENTO && y.FASE == fase).Select(y => y.CUMPLE).FirstOrDefault()
                             }).ToList()
            }).ToList();
        }

        /// <summary>
        /// Criterios de la fase para el tipo de documento según la configuración OT (tipo padre, tipo y trámite) de la prestación
        /// </summary>
        public List<CriterioDocOT_MPE> SeleccionarCriterioDocOT(decimal codPrestacion, decimal codTipoDocumento, decimal fase)
        {
            // Uses the benefit's own padre, type and trámite from the OT view, matched through
            // anonymous keys with identical member names. A benefit missing from the view yields
            // an empty list.
            return (from p in this._contexto.PrestacionOT_VPE
                    join cf in this._contexto.PrestacionOTConfigDoc_MPE on new { p.CODTIPOPRESTACIONPADRE, p.CODTIPOPRESTACION, p.CODTIPOTRAMITE } equals new { cf.CODTIPOPRESTACIONPADRE, cf.CODTIPOPRESTACION, cf.CODTIPOTRAMITE }
                    join c in this._contexto.CriterioDocOT_MPE on cf.CODPRESTACIONOTCONFIG equals c.CODPRESTACIONOTCONFIG
                    where p.CODPRESTACION == codPrestacion && cf.CODTIPODOCUMENTOPRE == codTipoDocumento && c.FASE == fase
                    select c).ToList();
        }

    }    
}
