using Newtonsoft.Json;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using PasoAPensionadoConsulta_MPP = FendaNo.Modelo.PE.TO.PasoAPensionadoConsulta_MPP_TO;
using PasoAPensionadoDestinoDet_MPP = FendaNo.Modelo.PE.TO.PasoAPensionadoDestinoDet_MPP_TO;
using PasoAPensionadoDestino_M = FendaNo.Modelo.PE.TO.PasoAPensionadoDestino_M_TO;
using PasoAPensionadoDestino_MPP = FendaNo.Modelo.PE.TO.PasoAPensionadoDestino_MPP_TO;
using PasoAPensionadoValor_M = FendaNo.Modelo.PE.TO.PasoAPensionadoValor_M_TO;
using PasoAPensionado_M = FendaNo.Modelo.PE.TO.PasoAPensionado_M_TO;
using EvbeLio.CL.BD;
using FendaNo.Modelo.FM;
using PasoAPensionadoReferencia_M = FendaNo.Modelo.PE.TO.PasoAPensionadoReferencia_M_TO;
using EmbargoBD = EvbeLio.FM.BD.EmbargoBD;

namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Derives from BasePrc, whose Motor is handed to every BD object here and also supplies the
    /// certificate user, the SQL literal helpers Sql.Fecha and Sql.Cadena, alias lookups and
    /// configuration reads.
    /// </summary>
    public class PasoANominaPensionadoPrc : BasePrc
    {
        /// <summary>
        /// Instance-wide data access on the caller's Motor, used for the table catalog, local ("L")
        /// lookup queries and the employee read in ObtenerQueryNovedadVinculacionPension; the
        /// per-action helpers open their own BD on the pensioners Motor instead.
        /// </summary>
        private PasoANominaPensionadoBD _pasoANominaPensionadoBD = null;
        /// <summary>
        /// Last key handed out per table, or per table plus parent key such as
        /// VINCULACIONDET_TPP-1234, during one PasoANomina call. The first request reads the
        /// database maximum and adds one; later requests only increment the stored value, because
        /// rows built earlier in the run are not inserted yet when the next statement is rendered.
        /// </summary>
        private Dictionary<string, decimal> _llavePrimariaTomada = null;
        private string _formatoFecha = "yyyy/MM/dd";
        /// <summary>
        /// Destinations of the configuration being resolved right now, replaced by each
        /// ObtenerQueryDinamico call; REF, VIN, VDE, EMB and NPE origins and the novelty step read
        /// already resolved values from it, so it must belong to the current pass.
        /// </summary>
        private List<PasoAPensionadoDestino_M> _destinoLista = new List<PasoAPensionadoDestino_M>();
        /// <summary>
        /// Copy of the DOC pass's destination list taken in PasoANomina, so beneficiary passes can
        /// still reach DOC values through REFDOC after _destinoLista has been replaced; the list is
        /// new, but the destinations and details in it are the same objects that hold the resolved
        /// DOC values.
        /// </summary>
        private List<PasoAPensionadoDestino_M> _destinoListaDoc = new List<PasoAPensionadoDestino_M>();

        /// <summary>
        /// The shared BD is opened here for the builder; PasoANomina still opens a separate BD of
        /// its own for reading the configuration rows.
        /// </summary>
        public PasoANominaPensionadoPrc(Motor motor) : base(motor)
        {
            _pasoANominaPensionadoBD = new PasoANominaPensionadoBD(Motor);
        }

        /// <summary>
        /// The shared BD is disposed only on explicit disposal, but the reference is cleared in
        /// both cases before the base implementation runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _pasoANominaPensionadoBD.Dispose();

            _pasoANominaPensionadoBD = null;

            base.Dispose(disposing);

        }

        public void PasoANomina(decimal codPrestacion, decimal codTipoPrestacionLiq, decimal codTipoPrestacion, decimal codTipoTramite, Dictionary<string, string> parametros, List<decimal> beneficiarioLista, string codBeneficiarioColumna, Action<decimal, string, decimal?> actualizarReferencia, Action<decimal, string, decimal?> actualizarReferenciaBeneficiario)
        {

            // Stays empty when there is no DOC configuration, in which case execution runs only
            // the beneficiary sets.
            var queryDinamicoDoc = new Dictionary<string, string>();
            Dictionary<string, string> queryDinamicoBen = null;
            // Numeric NUMVINCULACION values of the beneficiaries, used later for the embargo
            // transfer when the pension has no vinculacion and for the beneficiary user
            // assignment.
            var vinculacionesBeneficiarios = new List<decimal>();

            var queryDinamicoBenLista = new List<Dictionary<string, string>>();
            // Reset on each call so generated keys start again from the current database maximum.
            _llavePrimariaTomada = new Dictionary<string, decimal>();

            // Separate BD used only to read the DOC and BEN configuration rows; it is disposed
            // when the call ends.
            using (var pasoANominaPensionadoBD = new PasoANominaPensionadoBD(Motor))
            {
                // itemProcesado records that some configuration applied; contador counts the DOC
                // pass plus one per beneficiary code.
                var itemProcesado = false;
                var contador = 0;

                // SE CARGA LA CONFIGURACION Y SE OBTIENE EL QUERY DINAMICO PARA DOCENTE
                var pasoAPensionadoDocLista = pasoANominaPensionadoBD.SeleccionarPasoAPensionadoConfiguracion(codTipoPrestacionLiq, codTipoPrestacion, "DOC", codTipoTramite);

                // The DOC pass has to run first: it fills _destinoLista, which is copied just
                // below for the REFDOC lookups of the beneficiary passes.
                if (pasoAPensionadoDocLista != null && pasoAPensionadoDocLista.Any())
                {
                    itemProcesado = true;
                    contador++;

                    queryDinamicoDoc = ObtenerQueryDinamico(pasoAPensionadoDocLista, parametros, "DOC");

                    // Taken before any beneficiary pass replaces _destinoLista; its details
                    // already carry the resolved DOC values.
                    _destinoListaDoc = _destinoLista.ToList();
                }

                // SE CARGA LA CONFIGURACION Y SE OBTIENE EL QUERY DINAMICO PARA BENEFICIARIO
                var pasoAPensionadoBenLista = pasoANominaPensionadoBD.SeleccionarPasoAPensionadoConfiguracion(codTipoPrestacionLiq, codTipoPrestacion, "BEN", codTipoTramite);

                // Beneficiary statements are built only when there is both a BEN configuration and
                // at least one beneficiary code.
                if (pasoAPensionadoBenLista != null && pasoAPensionadoBenLista.Any() && beneficiarioLista != null && beneficiarioLista.Any())
                {
                    itemProcesado = true;

                    // Creates the beneficiary placeholder, e.g. @CODPENSIONBENEFICIARIO@, once
                    // with a dummy "0"; the loop overwrites it for every code so lookup queries
                    // see only the current beneficiary.
                    parametros.Add("@" + codBeneficiarioColumna.ToUpperInvariant() + "@", "0");

                    foreach (var codigo in beneficiarioLista)
                    {
                        contador++;

                        // "#0" writes the code as a whole number, e.g. 15m → "15".
                        parametros["@" + codBeneficiarioColumna.ToUpperInvariant() + "@"] = codigo.ToString("#0");

                        // The same BEN row objects are reused for every beneficiary and resolution
                        // overwrites their VALOR and VALORSQL, so the statements and the key
                        // reference below must be taken right after this call, before the next
                        // beneficiary overwrites them.
                        queryDinamicoBen = ObtenerQueryDinamico(pasoAPensionadoBenLista, parametros, "BEN");
                        queryDinamicoBenLista.Add(queryDinamicoBen);

                        //Obtener numero vinvulacion beneficiario
                        var pasoAPensionadoReferenciaBenLista = pasoAPensionadoBenLista
                            .Where(x => x.PasoAPensionadoDestinoDet.ESLLAVEPRIMARIA == "S")
                            .OrderBy(x => x.PasoAPensionadoDestino.ORDEN).ThenBy(x => x.PasoAPensionadoDestinoDet.ORDEN)
                            .Select(x => x.PasoAPensionadoDestinoDet)
                            .GroupBy(x => x.DESTINO)
                            .Select(x => new PasoAPensionadoReferencia_M()
                            {
                                Destino = x.Key,
                                CampoValor = x.ToDictionary(y => y.DESTINOCAMPO, y => y.VALORSQL)
                            })
                            .ToList();

                        // The reference holds the primary-key columns of each destination, ordered
                        // by destination and column ORDEN and grouped per table as table →
                        // {column: VALORSQL}, serialized with Newtonsoft; ToDictionary throws if
                        // one table lists the same key column twice.
                        var referencia = JsonConvert.SerializeObject(pasoAPensionadoReferenciaBenLista);
                        // Picks VINCULACION_TPP.NUMVINCULACION out of that reference, or null when
                        // the table or the column is absent.
                        var numVinculacionBeneficiario = pasoAPensionadoReferenciaBenLista?.FirstOrDefault(x => x.Destino == "VINCULACION_TPP" && x.CampoValor.ContainsKey("NUMVINCULACION"))?.CampoValor["NUMVINCULACION"];

                        decimal? numVinculacionBeneficiarioDecimal = null;

                        // Only numeric text is converted, e.g. "4521" → 4521; otherwise the
                        // callback receives null and this beneficiary takes no part in the embargo
                        // transfer or the user assignment.
                        if (!string.IsNullOrWhiteSpace(numVinculacionBeneficiario) && Validar.EsNumero(numVinculacionBeneficiario))
                        {
                            numVinculacionBeneficiarioDecimal = Convert.ToDecimal(numVinculacionBeneficiario);
                            vinculacionesBeneficiarios.Add(numVinculacionBeneficiarioDecimal.Value);
                        }

                        actualizarReferenciaBeneficiario(codigo, referencia, numVinculacionBeneficiarioDecimal);
                    }
                }

                // Neither configuration applied, so no statements exist and nothing is executed.
                if (!itemProcesado)
                    throw new ApplicationException("No fue posible cargar una configuración válida para el paso a nomina");

                if (contador == 0)
                    throw new ApplicationException("No se proceso ninguna persona");

                // ACTUALIZAR REFERENCIA DE PENSION
                var pasoAPensionadoReferenciaPenLista = pasoAPensionadoDocLista
                    .Where(x => x.PasoAPensionadoDestinoDet.ESLLAVEPRIMARIA == "S")
                    .OrderBy(x => x.PasoAPensionadoDestino.ORDEN).ThenBy(x => x.PasoAPensionadoDestinoDet.ORDEN)
                    .Select(x => x.PasoAPensionadoDestinoDet)
                    .GroupBy(x => x.DESTINO)
                    .Select(x => new PasoAPensionadoReferencia_M()
                    {
                        Destino = x.Key,
                        CampoValor = x.ToDictionary(y => y.DESTINOCAMPO, y => y.VALORSQL)
                    }).ToList();

                // Same key reference as for beneficiaries, built from the DOC rows whose VALORSQL
                // was written during the DOC pass and was not touched by the beneficiary passes,
                // which use different row objects.
                var referenciaPen = JsonConvert.SerializeObject(pasoAPensionadoReferenciaPenLista);
                var numVinculacionPen = pasoAPensionadoReferenciaPenLista?.FirstOrDefault(x => x.Destino == "VINCULACION_TPP" && x.CampoValor.ContainsKey("NUMVINCULACION"))?.CampoValor["NUMVINCULACION"];

                decimal? numVinculacionPenDecimal = null;

                // A missing or non-numeric NUMVINCULACION leaves null; @NUMVINCULACIONREF@ then
                // becomes "0", which makes the embargo transfer fall back to the beneficiary
                // vinculaciones.
                if (!string.IsNullOrWhiteSpace(numVinculacionPen) && Validar.EsNumero(numVinculacionPen))
                    numVinculacionPenDecimal = Convert.ToDecimal(numVinculacionPen);

                actualizarReferencia(codPrestacion, referenciaPen, numVinculacionPenDecimal);

                // SE EJECUTAN LOS QUERIES DINAMICOS DEL PASO A NOMINA
                parametros.Add("@NUMVINCULACIONREF@", (numVinculacionPenDecimal ?? 0).ToString("#0"));
                // Both keys are added only after every statement was built, so they are read
                // during execution by the embargo transfer, not by configuration queries; e.g. liq
                // type 1 → "1", which enables that transfer.
                parametros.Add("@CODTIPOPRESTACION@", codTipoPrestacionLiq.ToString("#0"));

                // Runs the DOC set, every beneficiary set and the embargo transfer in a single
                // action, in-process or through the API.
                PasoANominaAccion(PasoANominaAccionEnum.EjecutarQueriesPasoANomina, new PasoANominaRequest_M()
                {
                    QueryDinamicoDoc = queryDinamicoDoc,
                    QueryDinamicoBenLista = queryDinamicoBenLista,
                    Parametros = parametros,
                    VinculacionesBeneficiarios = vinculacionesBeneficiarios
                });

                
                // SE ASIGNA UN USUARIO DIFERENTE AL DE LA VINCULACION - SE HACE ACA PARA GARANTIZAR QUE SI SE EJECUTA
                string usuario = null;

                // User assignment needs the pension vinculacion. Any exception from it is caught
                // and dropped, so it cannot fail a paso a nomina whose statements already ran;
                // usuario then stays null.
                if (numVinculacionPenDecimal.HasValue)
                {
                    // FD 154743 PARA GARANTIZAR QUE SIEMPRE SE ASIGNA EL USUARIO SI SE CUMPLEN LAS CONDICIONES DE LA CONFIGURACION
                    try
                    {
                        var usuarioResponse = PasoANominaAccion(PasoANominaAccionEnum.AsignarUsuario, new PasoANominaRequest_M()
                        {
                            NumVinculacion = numVinculacionPenDecimal.Value
                        });

                        usuario = usuarioResponse.Usuario;
                    }
                    catch
                    {

                    }
                }

                // FD 154743 PARA GARANTIZAR QUE SIEMPRE SE ASIGNA EL USUARIO DE BENEFICIARIO SI SE CUMPLEN LAS CONDICIONES DE LA CONFIGURACION
                if (vinculacionesBeneficiarios.Any())
                {
                    try
                    {
                        // Beneficiaries start from the user assigned to the pension, or from null
                        // when that step was skipped or failed; failures here are discarded as
                        // well.
                        PasoANominaAccion(PasoANominaAccionEnum.AsignarUsuarioBeneficiario, new PasoANominaRequest_M()
                        {
                            Usuario = usuario,
                            NumVinculacionLista = vinculacionesBeneficiarios
                        });
                    }
                    catch
                    {

                    }
                }
            }
        }

        #region ASIGNAR USUARIO 

        /// <summary>
        /// Local handler: asks PensionadoConsultaPrc on the pensioners Motor to set the assigned
        /// user for one vinculacion, passing null as the user, and returns the user it reports.
        /// </summary>
        private string AsignarUsuario(decimal numVinculacion, Motor motorPensionados)
        {
            using (var pensionadoConsultaPrc = new PensionadoConsultaPrc(motorPensionados))
            {
                return pensionadoConsultaPrc.ActualizarUsuarioAsignado(numVinculacion, null);
            }
        }

        /// <summary>
        /// Chains the assignment: each call receives the user returned by the previous one, e.g. U
        /// from the pension → first beneficiary returns U1 → the second beneficiary is called with
        /// U1. A new PensionadoConsultaPrc is created and disposed per vinculacion.
        /// </summary>
        private void AsignarUsuarioBeneficiario(string usuario, List<decimal> vinculacionesBeneficiarios, Motor motorPensionados)
        {
            var usuarioBenLetra = usuario;

            foreach (var vinculacion in vinculacionesBeneficiarios)
            {
                using (var pensionadoConsultaPrc = new PensionadoConsultaPrc(motorPensionados))
                {
                    usuarioBenLetra = pensionadoConsultaPrc.ActualizarUsuarioAsignado(vinculacion, usuarioBenLetra);
                }
            }
        }
        #endregion

        #region PASO A NOMINA PENSION
        /// <summary>
        /// Entry point for a pension: rejects a missing or suspended record, fills the placeholder
        /// set and runs PasoANomina with liq type 1, the pension type, tramite 99 and the
        /// beneficiary codes from SeleccionarBeneficiarioLista.
        /// </summary>
        public void PasoANominaPension(decimal codPrestacion)
        {
            using (var prestacionPensionBD = new PrestacionPensionBD(Motor))
            {
                var prestacionPension = prestacionPensionBD.SeleccionarPrestacionPension(codPrestacion);
                var prestacionInfo = prestacionPensionBD.SeleccionarPrestacionInfo(codPrestacion);

                if (prestacionPension == null)
                    throw new ApplicationException(string.Format("No fue posible cargar la prestación con código {0}", codPrestacion));

                // Either suspension flag equal to "S" stops the process before any configuration
                // is read.
                if (prestacionPension.SUSPENDIDOHASTARETIRO == "S" || prestacionPension.SUSPENDIDO == "S")
                    throw new ApplicationException("Por encontrarse suspendida la prestación no se hace paso a nomina");

                // Placeholders replace text inside configuration values and queries. Numbers use
                // "#0", so a null NUMVINCULACION or VINCULACIONDET becomes "0" and 1234.00 becomes
                // "1234"; @USUARIO@ is the certificate user of the current Motor.
                var parametros = new Dictionary<string, string>()
                {
                    { "@CODPRESTACION@", codPrestacion.ToString("#0") },
                    { "@CODEMPLEADO@", prestacionInfo.CODEMPLEADO.ToString("#0") },
                    { "@NUMVINCULACION@", prestacionInfo.NUMVINCULACION.GetValueOrDefault().ToString("#0") },
                    { "@VINCULACIONDET@", prestacionInfo.VINCULACIONDET.GetValueOrDefault().ToString("#0") },
                    { "@CODTIPODOCUMENTO@", prestacionInfo.CODTIPODOCUMENTO.ToString("#0") },
                    { "@NUMERODOCUMENTO@", prestacionInfo.NUMDOCUMENTO },
                    { "@FECHAACTUAL@", DateTime.Now.ToString(_formatoFecha) },
                    { "@USUARIO@", Motor.Certificado.Usuario }
                };

                var codTipoPrestacionLiq = decimal.One;
                var codTipoPrestacion = prestacionPension.CODTIPOPENSION;
                var codTipoTramite = new decimal(99);
                // A null list from the BD stays null here, which skips the beneficiary pass.
                var beneficiarioLista = prestacionPensionBD.SeleccionarBeneficiarioLista(codPrestacion, true)?.Select(x => x.CODPENSIONBENEFICIARIO).ToList();

                PasoANomina(codPrestacion, codTipoPrestacionLiq, codTipoPrestacion, codTipoTramite, parametros, beneficiarioLista,
                    "CODPENSIONBENEFICIARIO", prestacionPensionBD.ActualizarReferencia, prestacionPensionBD.ActualizarReferenciaBeneficiario);

            }
        }
        #endregion

        #region PASO A NOMINA AUXILIOS FUNERALES
        public void PasoANominaAuxilios(decimal codPrestacion)
        {
            using (var auxiliosBD = new AuxiliosBD(Motor))
            {
                var auxilio = auxiliosBD.SeleccionarAuxilio(codPrestacion);
                var prestacionInfo = auxiliosBD.SeleccionarPrestacionInfo(codPrestacion);

                if (auxilio == null)
                    throw new ApplicationException(string.Format("No fue posible cargar la prestación con código {0}", codPrestacion));

                var parametros = new Dictionary<string, string>()
                {
                    { "@CODPRESTACION@", codPrestacion.ToString("#0") },
                    { "@CODEMPLEADO@", prestacionInfo.CODEMPLEADO.ToString("#0") },
                    { "@NUMVINCULACION@", prestacionInfo.NUMVINCULACION.GetValueOrDefault().ToString("#0") },
                    { "@VINCULACIONDET@", prestacionInfo.VINCULACIONDET.GetValueOrDefault().ToString("#0") },
                    { "@CODTIPODOCUMENTO@", prestacionInfo.CODTIPODOCUMENTO.ToString("#0") },
                    { "@NUMERODOCUMENTO@", prestacionInfo.NUMDOCUMENTO },
                    { "@FECHAACTUAL@", DateTime.Now.ToString(_formatoFecha) },
                    { "@USUARIO@", Motor.Certificado.Usuario }
                };

                var codTipoPrestacionLiq = new decimal(2);
                var codTipoPrestacion = auxilio.CODSUBTIPOPRESTACION;
                var codTipoTramite = new decimal(99);

                PasoANomina(codPrestacion, codTipoPrestacionLiq, codTipoPrestacion, codTipoTramite, parametros, null,
                    "", auxiliosBD.ActualizarReferencia, null);

            }
        }
        #endregion

        #region PASO A NOMINA OT
        /// <summary>
        /// Entry point for an OT benefit; records whose parent benefit type is not 2 are rejected.
        /// Unlike the other two, the tramite type comes from the record instead of 99, and the
        /// pension reference is stored through ActualizarReferenciaPen.
        /// </summary>
        public void PasoANominaOT(decimal codPrestacion)
        {
            using (var prestacionOTBD = new PrestacionOTBD(Motor))
            {
                var prestacionOT = prestacionOTBD.SeleccionarPrestacionOT(codPrestacion);
                var prestacionInfo = prestacionOTBD.SeleccionarPrestacionInfo(codPrestacion);

                if (prestacionOT == null)
                    throw new ApplicationException(string.Format("No fue posible cargar la prestación con código {0}", codPrestacion));

                if (prestacionOT.CODTIPOPRESTACIONPADRE != 2)
                    throw new ApplicationException("El paso a nomina aplica solo para los trámites de tipo pensión");

                var parametros = new Dictionary<string, string>()
                {
                    { "@CODPRESTACION@", codPrestacion.ToString("#0") },
                    { "@CODEMPLEADO@", prestacionInfo.CODEMPLEADO.ToString("#0") },
                    { "@NUMVINCULACION@", prestacionInfo.NUMVINCULACION.GetValueOrDefault().ToString("#0") },
                    { "@VINCULACIONDET@", prestacionInfo.VINCULACIONDET.GetValueOrDefault().ToString("#0") },
                    { "@CODTIPODOCUMENTO@", prestacionInfo.CODTIPODOCUMENTO.ToString("#0") },
                    { "@NUMERODOCUMENTO@", prestacionInfo.NUMDOCUMENTO },
                    { "@FECHAACTUAL@", DateTime.Now.ToString(_formatoFecha) },
                    { "@USUARIO@", Motor.Certificado.Usuario }
                };

                var codTipoPrestacionLiq = decimal.One;
                var codTipoPrestacion = prestacionOT.CODTIPOPRESTACION;
                var codTipoTramite = prestacionOT.CODTIPOTRAMITE;
                var beneficiarioLista = prestacionOTBD.SeleccionarBeneficiarioLista(codPrestacion, true)?.Select(x => x.CODPRESTACIONOTBENEFICIARIO).ToList();

                PasoANomina(codPrestacion, codTipoPrestacionLiq, codTipoPrestacion, codTipoTramite, parametros, beneficiarioLista,
                    "CODPRESTACIONOTBENEFICIARIO", prestacionOTBD.ActualizarReferenciaPen, prestacionOTBD.ActualizarReferenciaBeneficiario);

            }
        }
        #endregion

        #region GENERAR QUERY DINAMICO 

        /// <summary>
        /// Runs the built statements inside one pensioners-context transaction: the DOC dictionary
        /// first, then each beneficiary dictionary in list order, then the embargo transfer. A
        /// statement failure is rewrapped with its dictionary key, e.g. EMPLEADO_TPP or
        /// PENSION_TPP_EXE2, and any failure rolls the transaction back and rethrows.
        /// </summary>
        private void EjecutarQueriesPasoANomina(Dictionary<string, string> queryDinamicoDoc, List<Dictionary<string, string>> queryDinamicoBenLista, 
                                                Dictionary<string, string> parametros, List<decimal> vinculacionesBeneficiarios, Motor motorPensionados)
        {
            using (var pasoANominaPensionadoBD = new PasoANominaPensionadoBD(motorPensionados))
            {
                try
                {
                    pasoANominaPensionadoBD.IniciarTransaccionPensionadoContexto();

                    foreach (var query in queryDinamicoDoc)
                    {
                        // Keys such as NOVEDADVINCULACIONPENSION_TFM_1 run on the Motor returned
                        // by PrestacionPrc.ObtenerMotorGALBEDEX; every other key runs on this BD's
                        // own Motor.
                        try
                        {
                            // si la inserción a ejecutar corresponde a una tabla del esquema GALBEDEX ejecuta en la BD correspondiente
                            if (EsTablaEsquemaGALBEDEX(query.Key))
                            {
                                var motorGalbedex = PrestacionPrc.ObtenerMotorGALBEDEX(Motor);
                                pasoANominaPensionadoBD.EjecutarQuery(query.Value, motorGalbedex);
                            }
                            else
                            {
                                // Si la inserción a ejecutar no corresponde a una tabla del esquema GALBEDEX ejecuta en la BD de pensionados
                                pasoANominaPensionadoBD.EjecutarQuery(query.Value);
                            }
                        }
                        catch (Exception ex)
                        {
                            string mensajeError = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                            throw new ApplicationException("Error ejecutando el query de " + query.Key + " para el docente. " + mensajeError);
                        }
                    }

                    // Every beneficiary has its own dictionary, so the same table keys can repeat
                    // across sets without clashing.
                    foreach (var queryDinamicoBen in queryDinamicoBenLista)
                    {
                        foreach (var query in queryDinamicoBen)
                        {

                            try
                            {
                                // si la inserción a ejecutar corresponde a una tabla del esquema GALBEDEX ejecuta en la BD correspondiente
                                    if (EsTablaEsquemaGALBEDEX(query.Key))
                                    {
                                        var motorGalbedex = PrestacionPrc.ObtenerMotorGALBEDEX(Motor);
                                        pasoANominaPensionadoBD.EjecutarQuery(query.Value, motorGalbedex);
                                    }
                                    else
                                    {
                                        // Si la inserción a ejecutar no corresponde a una tabla del esquema GALBEDEX ejecuta en la BD de pensionados
                                        pasoANominaPensionadoBD.EjecutarQuery(query.Value);
                                    }
                                
                            }
                            catch (Exception ex)
                            {
                                string mensajeError = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                                throw new ApplicationException("Error ejecutando el query de " + query.Key + " para el beneficiario. " + mensajeError);
                            }
                        }
                    }

                    //ACA PUEDEN IR LOS TRASLADOS DE EMBARGOS FIJOS
                    TrasladarEmbargosPensionado(pasoANominaPensionadoBD, parametros, vinculacionesBeneficiarios);

                    // Commit happens only after the embargo transfer, so a transfer error also
                    // rolls back the statements executed above.
                    pasoANominaPensionadoBD.ConfirmarTransaccionPensionadoContexto();
                }
                catch
                {
                    // throw; rethrows the original exception with its stack after the rollback.
                    pasoANominaPensionadoBD.CancelarTransaccionPensionadoContexto();
                    throw;
                }
            }
        }

        /// <summary>
        /// Case-insensitive prefix match against the single listed table, so numbered keys like
        /// novedadvinculacionpension_tfm_3 match while EMPLEADO_TPP does not.
        /// </summary>
        private bool EsTablaEsquemaGALBEDEX(string tabla)
        {
            var tablasEsquemaGALBEDEX = new List<string>() { "NOVEDADVINCULACIONPENSION_TFM" };
            return tablasEsquemaGALBEDEX.Any(x => tabla.ToUpperInvariant().StartsWith(x.ToUpperInvariant()));
        }

        private void TrasladarEmbargosPensionado(PasoANominaPensionadoBD pasoANominaPensionadoBD, Dictionary<string, string> parametros, List<decimal> vinculacionesBeneficiarios)
        {
            try
            {
                decimal codTipoPrestacion = decimal.Parse(parametros["@CODTIPOPRESTACION@"]);

                if (codTipoPrestacion == 1)
                {
                    decimal numVinculacionRef = decimal.Parse(parametros["@NUMVINCULACIONREF@"]);

                    if (numVinculacionRef != 0)
                    {
                        ProcesarEmbargos(numVinculacionRef, pasoANominaPensionadoBD);
                    }
                    else
                    {
                        foreach (var vinculacion in vinculacionesBeneficiarios)
                        {
                            ProcesarEmbargos(vinculacion, pasoANominaPensionadoBD);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string mensajeError = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                throw new ApplicationException("Error ejecutando el traslado de Embargos. " + mensajeError);
            }
        }

        /// <summary>
        /// Follows a chain from the vinculacion being processed to an earlier pensioner: its
        /// pension → that pension's ENLACEPRINCIPAL → the linked pension → its pensionado. A
        /// missing link, or an ENLACEPRINCIPAL of null or 0, ends without any transfer.
        /// </summary>
        private void ProcesarEmbargos(decimal numVinculacion, PasoANominaPensionadoBD pasoANominaPensionadoBD)
        {
            var pensionEmpleado = pasoANominaPensionadoBD.ObtenerPensionXNumVinculacion(numVinculacion);

            if (pensionEmpleado == null) return;

            decimal enlacePrincipal = pensionEmpleado.ENLACEPRINCIPAL ?? 0;

            if (enlacePrincipal == 0) return;

            var pensionOriginal = pasoANominaPensionadoBD.SeleccionarPensionXIdentificador(enlacePrincipal);

            if (pensionOriginal == null) return;

            var pensionado = pasoANominaPensionadoBD.SeleccionarPensionadoXCodPension(pensionOriginal.CODPENSION);

            if (pensionado == null) return;

            // VALIDAR SI ES PENSION REINTEGRO
            bool esValidoTraslado = EsPensionValida(pensionEmpleado.CODTIPOPRESTACION, pensionOriginal.CODTIPOPRESTACION, pensionado.CODPENSIONADOTIPO);

            if (esValidoTraslado)
            {
                // Copies novelties from the earlier pensionado's vinculacion onto the vinculacion
                // being processed.
                GuardarNovedadesVinculacion(pensionado.NUMVINCULACION, numVinculacion);
            }
        }

        /// <summary>
        /// Both alias lists are keyed by the type of the processed vinculacion's pension and read
        /// as comma-separated numbers, e.g. "3,5" → [3, 5]. The first must contain the linked
        /// pension's type or 0, which accepts any type; the second must contain the pensionado
        /// type. An absent alias yields the "-1" default, i.e. [-1], which matches only -1, and
        /// non-numeric entries make decimal.Parse throw.
        /// </summary>
        private bool EsPensionValida(decimal codTipoPrestacion, decimal codTipoPrestacionActiva, decimal codPensionadoTipo)
        {
            List<decimal> tipoPresLista1 = Motor.LeerAliasNumero("TRASEMBARTIPPEN", codTipoPrestacion.ToString(), "-1").Split(',').Select(decimal.Parse).ToList();
            List<decimal> tipoPresLista2 = Motor.LeerAliasNumero("TRAEMBTIPPENYPENDO", codTipoPrestacion.ToString(), "-1").Split(',').Select(decimal.Parse).ToList();

            return (tipoPresLista1.Contains(0) || tipoPresLista1.Contains(codTipoPrestacionActiva)) && tipoPresLista2.Contains(codPensionadoTipo);
        }

        /// <summary>
        /// Loads the novelties of the earlier pension vinculacion and saves copies that keep the
        /// novelty and state codes but point NUMVINCULACIONPENSION at the new vinculacion; nothing
        /// is saved when there are none.
        /// </summary>
        private void GuardarNovedadesVinculacion(decimal numVinculacionPension, decimal numVinculacionActual)
        {
            using (var embargoBD = new EmbargoBD(Motor))
            {
                var novedadVinculacionPensionLista = embargoBD.ObtenerNovedadesVinculacionPension(numVinculacionPension);

                if (novedadVinculacionPensionLista == null || !novedadVinculacionPensionLista.Any())
                    return;

                var novedadVinculacionLista = novedadVinculacionPensionLista.Select(x => new NovedadVinculacionPension_MFM()
                {
                    CODNOVEDADVINCULACIONESTADO = x.CODNOVEDADVINCULACIONESTADO,
                    CODNOVPERIODICA = x.CODNOVPERIODICA,
                    NUMVINCULACIONPENSION = numVinculacionActual
                }).ToList();

                embargoBD.GuardarTrasladoEmbargoPension(novedadVinculacionLista);
            }
        }

        /// <summary>
        /// Builds the statements for one person: validate the rows, group them into destinations,
        /// run each lookup query once, resolve and render each destination in ORDEN, then append
        /// the novelty inserts. Keys are table names, with suffixes for multi-row destinations, so
        /// two destinations with the same key make Add throw.
        /// </summary>
        private Dictionary<string, string> ObtenerQueryDinamico(List<PasoAPensionado_M> pasoAPensionadoLista, Dictionary<string, string> parametros, string tipoPersona)
        {
            var queryDinamico = new Dictionary<string, string>();
            var resultadoConsultas = new Dictionary<decimal, List<Dictionary<string, PasoAPensionadoValor_M>>>();

            // Validation runs before _destinoLista is replaced, and its REFDOC rule reads
            // _destinoListaDoc, which holds DOC destinations only after the DOC pass.
            ValidarPasoAPensionadoConfiguracion(pasoAPensionadoLista);

            // Each destination keeps references to the configuration row details, so resolving it
            // writes VALOR and VALORSQL back into the caller's rows; PasoANomina relies on this
            // when it reads the key references afterwards.
            _destinoLista = pasoAPensionadoLista
                .GroupBy(x => x.PasoAPensionadoDestino)
                .Select(x => new PasoAPensionadoDestino_M()
                {
                    Destino = x.Key,
                    DestinoDetLista = x.Select(y => y.PasoAPensionadoDestinoDet).ToList(),
                    ConsultaBase = x.FirstOrDefault().ConsultaBase
                }).ToList();

            // Lookup queries are deduplicated per consulta object; the first detail in destination
            // and column ORDEN is kept to name the field in error messages and to supply the
            // CODPASOAPENSIONADOCONSULTA under which the result is stored.
            var consultaLista = pasoAPensionadoLista
                .Where(x => x.PasoAPensionadoConsulta != null)
                .OrderBy(x => x.PasoAPensionadoDestino.ORDEN).ThenBy(x => x.PasoAPensionadoDestinoDet.ORDEN)
                .GroupBy(x => x.PasoAPensionadoConsulta)
                .Select(x => new { pasoAPensionadoConsulta = x.Key, destinoDet = x.FirstOrDefault().PasoAPensionadoDestinoDet })
                .ToList();

            foreach (var consulta in consultaLista)
            {
                var resultado = ObtenerResultadoConsultaLista(parametros, consulta.pasoAPensionadoConsulta, consulta.destinoDet);
                // The id stored here is what ResolverValorColumnas looks up; two groups with the
                // same id make Add throw.
                resultadoConsultas.Add(consulta.destinoDet.CODPASOAPENSIONADOCONSULTA.Value, resultado);
            }

            #region OBTENER RESULTADO EN FORMATO SQL
            // Table catalog mapping each destination name to the way it is rendered; it is
            // required and read on every pass.
            var pasoAPensionadoTablaLista = _pasoANominaPensionadoBD.SeleccionarPasoAPensionadoTablaLista();

            if (pasoAPensionadoTablaLista == null || !pasoAPensionadoTablaLista.Any())
                throw new ApplicationException("No fus posible cargar la lista de tablas para el paso a nomina");

            // ORDEN order lets later destinations read values already resolved in earlier ones
            // through REF, VIN, VDE, EMB and NPE.
            foreach (var destino in _destinoLista.OrderBy(x => x.Destino.ORDEN))
            {
                var destinoTabla = pasoAPensionadoTablaLista.FirstOrDefault(x => x.TABLA == destino.Destino.DESTINO);

                if (destinoTabla == null)
                    throw new ApplicationException("Destino desconocido. Destino: " + destino.Destino.DESTINO);

                // Normal renders the destination in place, InformacionBancaria adds the closing
                // UPDATE first, UsaConsultaBase renders one statement per base-query row; any
                // other TIPO stops the build.
                switch ((EnumPasoAPensionadoTablaTipo)destinoTabla.TIPO)
                {
                    case EnumPasoAPensionadoTablaTipo.Normal:
                        ObtenerQuery(queryDinamico, parametros, resultadoConsultas, destino);
                        break;
                    case EnumPasoAPensionadoTablaTipo.InformacionBancaria:
                        ObtenerQueryInfoBancaria(queryDinamico, parametros, resultadoConsultas, destino);
                        break;
                    case EnumPasoAPensionadoTablaTipo.UsaConsultaBase:
                        ObtenerQuery(queryDinamico, parametros, resultadoConsultas, destino, true);
                        break;
                    default:
                        throw new ApplicationException(string.Format("Tipo de destino desconocido. Tipo: {0}", destinoTabla.TIPO));
                }
            }
            #endregion

            // Runs last so VINCULACION_TPP.NUMVINCULACION is already resolved when the novelty
            // inserts are built.
            ObtenerQueryNovedadVinculacionPension(queryDinamico, parametros);

            return queryDinamico;
        }

        private void ObtenerQuery(Dictionary<string, string> queryDinamico, Dictionary<string, string> parametros, Dictionary<decimal, List<Dictionary<string, PasoAPensionadoValor_M>>> resultadoConsultas, PasoAPensionadoDestino_M destino, bool aplicaConsultaBase = false)
        {
            if (aplicaConsultaBase)
            {
                if (destino.ConsultaBase == null)
                    throw new ApplicationException("El destino " + destino.Destino.DESTINO + " requiere implementar una consulta base con el fin de identificar si existe un registro que deba moverse");

                var resultadoConsultaBase = ObtenerResultadoConsultaLista(parametros, destino.ConsultaBase);

                // No base rows means the destination is skipped and adds no key at all.
                if (!resultadoConsultaBase.Any())
                    return;

                int iterador = 0;

                foreach (var registro in resultadoConsultaBase)
                {
                    // Each base row gets its own parameter copy with every returned column
                    // overlaid as @COLUMN@, e.g. a row {CODNOVPERIODICA: "77"} sets
                    // "@CODNOVPERIODICA@" = "77", which a VFI field naming that placeholder then
                    // picks up.
                    Dictionary<string, string> parametrosCopia = new Dictionary<string, string>(parametros);

                    foreach (var campo in registro)
                    {
                        if (parametrosCopia.ContainsKey("@" + campo.Key + "@"))
                            parametrosCopia["@" + campo.Key + "@"] = campo.Value.Valor;
                        else
                            parametrosCopia.Add("@" + campo.Key + "@", campo.Value.Valor);
                    }

                    // Details are copied so every row resolves into separate objects; this path
                    // does not write the details held in _destinoLista, so REF lookups do not see
                    // these per-row values.
                    var destinoCopia = new PasoAPensionadoDestino_M()
                    {
                        Destino = destino.Destino,
                        ConsultaBase = destino.ConsultaBase,
                        DestinoDetLista = destino.DestinoDetLista.Select(x => new PasoAPensionadoDestinoDet_MPP
                        {
                            CODTIPOPRESTACIONLIQ = x.CODTIPOPRESTACIONLIQ,
                            CODTIPOPRESTACION = x.CODTIPOPRESTACION,
                            TIPOPERSONA = x.TIPOPERSONA,
                            DESTINO = x.DESTINO,
                            DESTINOCAMPO = x.DESTINOCAMPO,
                            ESLLAVEPRIMARIA = x.ESLLAVEPRIMARIA,
                            TIPOORIGEN = x.TIPOORIGEN,
                            VALORFIJO = x.VALORFIJO,
                            TIPOVALORFIJO = x.TIPOVALORFIJO,
                            CODPASOAPENSIONADOCONSULTA = x.CODPASOAPENSIONADOCONSULTA,
                            CONSULTACAMPO = x.CONSULTACAMPO,
                            DESTINOREF = x.DESTINOREF,
                            DESTINOCAMPOREF = x.DESTINOCAMPOREF,
                            ORDEN = x.ORDEN,
                            CODALIASNUMERO = x.CODALIASNUMERO,
                            ACCION = x.ACCION,
                            CODTIPOTRAMITE = x.CODTIPOTRAMITE,
                            TIPOVALOR = x.TIPOVALOR,
                            VALOR = x.VALOR,
                            VALORSQL = x.VALORSQL
                        }).ToList()
                    };

                    ResolverValorColumnas(parametrosCopia, resultadoConsultas, destinoCopia);

                    string query;

                    switch (destinoCopia.Destino.ACCION)
                    {
                        case "I":
                            query = CrearInsert(destinoCopia.Destino, destinoCopia.DestinoDetLista);
                            break;

                        case "U":
                            query = CrearUpdate(destinoCopia.Destino, destinoCopia.DestinoDetLista);
                            break;

                        case "R":
                            query = CrearReplace(destinoCopia.Destino, destinoCopia.DestinoDetLista);
                            break;

                        case "S":
                            query = "";
                            break;

                        default:
                            throw new ApplicationException("Acción desconocida. Acción: " + destinoCopia.Destino.ACCION);
                    }

                    // Keys are numbered per row: two base rows for destination X give X_EXE1 and
                    // X_EXE2.
                    queryDinamico.Add(destino.Destino.DESTINO + string.Format("_EXE{0}", ++iterador), query);
                }
            }
            else
            {
                // Resolves straight into the shared detail objects, which makes the values visible
                // to later lookups and to the key reference built in PasoANomina.
                ResolverValorColumnas(parametros, resultadoConsultas, destino);

                string query;

                switch (destino.Destino.ACCION)
                {
                    case "I":
                        query = CrearInsert(destino.Destino, destino.DestinoDetLista);
                        break;

                    case "U":
                        query = CrearUpdate(destino.Destino, destino.DestinoDetLista);
                        break;

                    case "R":
                        query = CrearReplace(destino.Destino, destino.DestinoDetLista);
                        break;

                    case "S":
                        query = "";
                        break;

                    default:
                        throw new ApplicationException("Acción desconocida. Acción: " + destino.Destino.ACCION);
                }

                queryDinamico.Add(destino.Destino.DESTINO, query);
            }
        }

        /// <summary>
        /// Bank-account variant: after resolving, it requires a numeric CODEMPLEADO and a FECHAINI
        /// resolved with type 'F'. For inserts it first adds an UPDATE, keyed DESTINO_UPD1, that
        /// closes the employee's open payroll account (CUENTANOMINA = 1 and no FECHAFIN) the day
        /// before the new FECHAINI, leaving only the new account marked as payroll account.
        /// </summary>
        private void ObtenerQueryInfoBancaria(Dictionary<string, string> queryDinamico, Dictionary<string, string> parametros, Dictionary<decimal, List<Dictionary<string, PasoAPensionadoValor_M>>> resultadoConsultas, PasoAPensionadoDestino_M destino)
        {
            // RESOLVER VALOR
            ResolverValorColumnas(parametros, resultadoConsultas, destino);

            // OBTENER LA UTLIMA FECHASURTEJECUTIVO PARA ACTUALIZAR LAS QUE ESTÉN ALTERADAS
            var empleado = destino.DestinoDetLista.FirstOrDefault(x => x.DESTINOCAMPO == "CODEMPLEADO");

            if (!Validar.EsNumero(empleado?.VALOR ?? ""))
                throw new ApplicationException("Error leyendo la columna CODEMPLEADO para INFORMACION BANCARIA");

            var fechaIni = destino.DestinoDetLista.FirstOrDefault(x => x.DESTINOCAMPO == "FECHAINI");

            if (fechaIni == null || fechaIni.TIPOVALOR != "F")
                throw new ApplicationException("Error leyendo la columna FECHAINI para INFORMACION BANCARIA");

            if (destino.Destino.ACCION == "I")
            {
                // FECHAINI.VALOR is still the raw text in _formatoFecha; an account starting on
                // the first of a month closes the old one on the last day of the previous month.
                DateTime fechaIniDT = DateTime.ParseExact(fechaIni.VALOR, _formatoFecha, null);
                DateTime fechaIniMenosUnDia = fechaIniDT.AddDays(-1);

                var queryUpdate = "UPDATE INFORMACIONBANCARIA_TPP SET CUENTANOMINA = 0, ERACUENTANOMINA = 1, FECHAFIN = " + Motor.Sql.Fecha(fechaIniMenosUnDia) + " WHERE CODEMPLEADO = " + empleado.VALORSQL + " AND CUENTANOMINA = 1 AND FECHAFIN IS NULL";

                // Added before the main statement's entry, under its own key so both can coexist
                // in the dictionary.
                queryDinamico.Add(destino.Destino.DESTINO + "_UPD1", queryUpdate);
            }

            string query;

            switch (destino.Destino.ACCION)
            {
                case "I":
                    query = CrearInsert(destino.Destino, destino.DestinoDetLista);
                    break;
                case "U":
                    query = CrearUpdate(destino.Destino, destino.DestinoDetLista);
                    break;
                case "R":
                    query = CrearReplace(destino.Destino, destino.DestinoDetLista);
                    break;
                case "S":
                    query = "";
                    break;
                default:
                    throw new ApplicationException("Acción desconocida. Acción: " + destino.Destino.ACCION);
            }

            queryDinamico.Add(destino.Destino.DESTINO, query);
        }

        private void ObtenerQueryNovedadVinculacionPension(Dictionary<string, string> queryDinamico, Dictionary<string, string> parametros)
        {
            using (var embargoBD = new EmbargoBD(Motor))
            {
                // CARGAR LA NOVEDAD VINCULACION PENSION QUE TIENE EL PENSIONADO ORIGINAL
                var numVinculacion = _destinoLista.FirstOrDefault(x => x.Destino.DESTINO == "VINCULACION_TPP")
                                                              ?.DestinoDetLista.FirstOrDefault(x => x.DESTINOCAMPO == "NUMVINCULACION");

                if (numVinculacion == null || !Validar.EsNumero(numVinculacion.VALOR) || Convert.ToDecimal(numVinculacion.VALOR) <= 0)
                    return;

                decimal codEmpleado = Convert.ToDecimal(parametros["@CODEMPLEADO@"]);
                decimal numVinculacionDecimal = Convert.ToDecimal(numVinculacion.VALOR);

                var empleado = _pasoANominaPensionadoBD.SeleccionarEmpleado(codEmpleado);
                var responseQueries = PasoANominaAccion(PasoANominaAccionEnum.QueryNovedadVinculacionPensionLista, new PasoANominaRequest_M()
                {
                    CodTipoDocumento = empleado.CODTIPODOCUMENTO,
                    NumeroDocumento = empleado.NUMDOCUMENTO,
                    NumVinculacion = numVinculacionDecimal
                });

                if (responseQueries.QueryLista == null || !responseQueries.QueryLista.Any())
                    return;

                var contador = 0;

                foreach (var query in responseQueries.QueryLista)
                {
                    queryDinamico.Add(string.Format("{0}_{1}", "NOVEDADVINCULACIONPENSION_TFM", ++contador), query);
                }
            }
        }

        /// <summary>
        /// Runs on the GALBEDEX Motor and returns one INSERT per embargo novelty found for the
        /// document, linking it to numVinculacionPensionado with state 1, e.g. vinculacion 9001 →
        /// VALUES (&lt;code&gt;, 9001, 1). Returns null rather than an empty list when nothing is
        /// found; the caller treats both alike.
        /// </summary>
        public List<string> QueryNovedadVinculacionPensionLista(decimal codTipoDocumento, string numeroDocumento, decimal numVinculacionPensionado)
        {
            var motorGalbedex = PrestacionPrc.ObtenerMotorGALBEDEX(Motor);

            using (var embargoBD = new EmbargoBD(motorGalbedex))
            {
                var novPeriodicaLista = embargoBD.CargarNovEmbargoParaAsociarAPensionadoLista(codTipoDocumento, numeroDocumento, numVinculacionPensionado);

                if (novPeriodicaLista == null || !novPeriodicaLista.Any())
                    return null;

                var queryLista = new List<string>();

                foreach (var novPeriodica in novPeriodicaLista)
                {
                    var query = "INSERT INTO NOVEDADVINCULACIONPENSION_TFM (CODNOVPERIODICA, NUMVINCULACIONPENSION, CODNOVEDADVINCULACIONESTADO)" +
                        string.Format(" VALUES ({0}, {1:#0}, {2})", novPeriodica.CODNOVPERIODICA, numVinculacionPensionado, 1);

                    queryLista.Add(query);
                }

                return queryLista;
            }
        }

        /// <summary>
        /// Fills VALOR, TIPOVALOR and VALORSQL of each detail in ORDENACCION then ORDEN order, so a
        /// field can depend on fields resolved before it, such as the document fields EMP reads
        /// from its own destination. Any error is rewrapped with DESTINO.DESTINOCAMPO.
        /// </summary>
        private void ResolverValorColumnas(Dictionary<string, string> parametros, Dictionary<decimal, List<Dictionary<string, PasoAPensionadoValor_M>>> resultadoConsultas, PasoAPensionadoDestino_M destino)
        {
            // Carries over between iterations: a detail without its own consulta id reads the
            // result loaded for the last detail that had one.
            List<Dictionary<string, PasoAPensionadoValor_M>> resultadoConsulta = new List<Dictionary<string, PasoAPensionadoValor_M>>();

            foreach (var destinoDet in destino.DestinoDetLista.OrderBy(x => x.ORDENACCION).ThenBy(x => x.ORDEN))
            {
                if (destinoDet.CODPASOAPENSIONADOCONSULTA.HasValue)
                {
                    if (!resultadoConsultas.ContainsKey(destinoDet.CODPASOAPENSIONADOCONSULTA.Value))
                        throw new ApplicationException(string.Format("No se pudo cargar el resultado de la consulta con identificador {0}", destinoDet.CODPASOAPENSIONADOCONSULTA.Value));

                    resultadoConsulta = resultadoConsultas[destinoDet.CODPASOAPENSIONADOCONSULTA.Value];

                    // A consulta that returned no rows is an error for every origin type that
                    // carries a consulta id, not just CON.
                    if (!resultadoConsulta.Any())
                        throw new ApplicationException(string.Format("Error: La consulta con identificador {0} configurada para el destino {1}.{2} no esta devolviendo resultados", destinoDet.CODPASOAPENSIONADOCONSULTA.Value, destinoDet.DESTINO, destinoDet.DESTINOCAMPO));
                }

                try
                {
                    switch (destinoDet.TIPOORIGEN)
                    {
                        // Takes VALORFIJO as the value unless VALORFIJO is itself a parameter key
                        // such as @FECHAACTUAL@, in which case that parameter's value is used; the
                        // type always comes from TIPOVALORFIJO.
                        case "VFI":
                            destinoDet.VALOR = destinoDet.VALORFIJO;
                            if (parametros.ContainsKey(destinoDet.VALORFIJO))
                                destinoDet.VALOR = parametros[destinoDet.VALORFIJO];

                            destinoDet.TIPOVALOR = destinoDet.TIPOVALORFIJO;

                            break;

                        // Reads CONSULTACAMPO from the first row only; an absent column raises
                        // KeyNotFoundException, reported under this field's name.
                        case "CON":
                            PasoAPensionadoValor_M campo = resultadoConsulta.FirstOrDefault()[destinoDet.CONSULTACAMPO];
                            destinoDet.TIPOVALOR = campo.TipoValor;
                            destinoDet.VALOR = campo.Valor;

                            break;

                        // Copies value and type from a field already resolved in this pass; the
                        // copy is then rendered and homologated again under this field's own
                        // settings.
                        case "REF":
                            var destinoDetRef = _destinoLista.FirstOrDefault(x => x.Destino.DESTINO == destinoDet.DESTINOREF)
                                          .DestinoDetLista.FirstOrDefault(x => x.DESTINOCAMPO == destinoDet.DESTINOCAMPOREF);

                            destinoDet.TIPOVALOR = destinoDetRef.TIPOVALOR;
                            destinoDet.VALOR = destinoDetRef.VALOR;

                            break;

                        // Same as REF but reads the DOC snapshot, letting beneficiary rows reuse
                        // values resolved for the DOC person.
                        case "REFDOC":
                            var destinoDetRefDoc = _destinoListaDoc.FirstOrDefault(x => x.Destino.DESTINO == destinoDet.DESTINOREF)
                                          .DestinoDetLista.FirstOrDefault(x => x.DESTINOCAMPO == destinoDet.DESTINOCAMPOREF);

                            destinoDet.TIPOVALOR = destinoDetRefDoc.TIPOVALOR;
                            destinoDet.VALOR = destinoDetRefDoc.VALOR;

                            break;

                        case "EMP":
                            destinoDet.TIPOVALOR = "N";
                            destinoDet.VALOR = ObtenerCodEmpleadoNuevo(destino.Destino, destino.DestinoDetLista);
                            break;

                        // Needs EMPLEADO_TPP.CODEMPLEADO of this pass already resolved to a
                        // number; the new vinculacion number is derived from it.
                        case "VIN":
                            var empleado = _destinoLista.FirstOrDefault(x => x.Destino.DESTINO == "EMPLEADO_TPP")
                                          .DestinoDetLista.FirstOrDefault(x => x.DESTINOCAMPO == "CODEMPLEADO");

                            if (!Validar.EsNumero(empleado?.VALOR ?? ""))
                                throw new ApplicationException("No fue posible obtener el valor de CODEMPLEADO el cual es necesario para resolver el campo");

                            destinoDet.TIPOVALOR = "N";
                            destinoDet.VALOR = ObtenerNumVinculacionNueva(Convert.ToDecimal(empleado.VALOR));


                            break;

                        // Reads NUMVINCULACION from this pass's VINCULACIONDET_TPP destination and
                        // numbers the detail within that vinculacion.
                        case "VDE":
                            var numVinculacion = _destinoLista.FirstOrDefault(x => x.Destino.DESTINO == "VINCULACIONDET_TPP")
                                          .DestinoDetLista.FirstOrDefault(x => x.DESTINOCAMPO == "NUMVINCULACION");

                            if (!Validar.EsNumero(numVinculacion?.VALOR ?? ""))
                                throw new ApplicationException("No fue posible obtener el valor de NUNVINCULACION el cual es necesario para resolver el campo");

                            destinoDet.TIPOVALOR = "N";
                            destinoDet.VALOR = ObtenerVinculacionDetNueva(Convert.ToDecimal(numVinculacion.VALOR));

                            break;

                        case "PEN":
                            destinoDet.TIPOVALOR = "N";
                            destinoDet.VALOR = ObtenerCodPensionNuevo();

                            break;

                        // Numbers the embargo within the NUMVINCULACION of this pass's EMBARGO_TCL
                        // destination.
                        case "EMB":
                            var numVinculacionEmbargo = _destinoLista.FirstOrDefault(x => x.Destino.DESTINO == "EMBARGO_TCL")
                                                     .DestinoDetLista.FirstOrDefault(x => x.DESTINOCAMPO == "NUMVINCULACION");

                            if (!Validar.EsNumero(numVinculacionEmbargo?.VALOR ?? ""))
                                throw new ApplicationException("No fue posible obtener el valor de NUNVINCULACION el cual es necesario para resolver el campo");

                            destinoDet.TIPOVALOR = "N";
                            destinoDet.VALOR = ObtenerNumEmbargoNuevo(Convert.ToDecimal(numVinculacionEmbargo.VALOR));
                            break;

                        // The sequence depends on both NUMVINCULACION and CODCONCEPTO of
                        // NOVPERIODICA_TCL, so each pair keeps its own counter.
                        case "NPE":
                            var numVinculacionNpe = _destinoLista.FirstOrDefault(x => x.Destino.DESTINO == "NOVPERIODICA_TCL")
                                                     .DestinoDetLista.FirstOrDefault(x => x.DESTINOCAMPO == "NUMVINCULACION");

                            if (!Validar.EsNumero(numVinculacionNpe?.VALOR ?? ""))
                                throw new ApplicationException("No fue posible obtener el valor de NUMVINCULACION el cual es necesario para resolver el campo");

                            var conceptoNpe = _destinoLista.FirstOrDefault(x => x.Destino.DESTINO == "NOVPERIODICA_TCL")
                                                     .DestinoDetLista.FirstOrDefault(x => x.DESTINOCAMPO == "CODCONCEPTO");

                            if (string.IsNullOrWhiteSpace(conceptoNpe?.VALOR ?? ""))
                                throw new ApplicationException("No fue posible obtener el valor de CODCONCEPTO el cual es necesario para resolver el campo");

                            destinoDet.TIPOVALOR = "N";
                            destinoDet.VALOR = ObtenerSecuenciaNovPeriodicaNuevo(Convert.ToDecimal(numVinculacionNpe.VALOR), conceptoNpe.VALOR);
                            break;

                        case "CBC":
                            destinoDet.TIPOVALOR = "N";
                            destinoDet.VALOR = ObtenerCodCuentaBancariaNuevo();

                            break;

                        default:
                            throw new ApplicationException("Tipo de origen desconocido. Valor: " + destinoDet.TIPOORIGEN);
                    }

                    // Rendered after every origin, so a value that does not fit its type fails
                    // here with the field name attached.
                    destinoDet.VALORSQL = ObtenerValorSql(destinoDet.VALOR, destinoDet.TIPOVALOR);

                    // Homologation replaces only VALORSQL; VALOR keeps the unmapped input, which
                    // is what REF and REFDOC lookups copy.
                    AplicarHomologacion(destinoDet);
                }
                catch (Exception ex)
                {
                    string mensajeError = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                    throw new ApplicationException("Error evaluando el valor del campo " + destinoDet.DESTINO + "." + destinoDet.DESTINOCAMPO + ". " + mensajeError);
                }
            }
        }

        /// <summary>
        /// Runs a configured lookup either on the shared BD ('L') or through PasoANominaAccion
        /// ('P': pensioners Motor or API), passing the placeholders and the date format. With
        /// MULTIPLESREGISTROS 'N', more than one row is an error; an empty result is returned as is
        /// for callers to judge. destinoDet only adds context to that message, and every failure is
        /// rewrapped with the consulta id.
        /// </summary>
        private List<Dictionary<string, PasoAPensionadoValor_M>> ObtenerResultadoConsultaLista(Dictionary<string, string> parametros, PasoAPensionadoConsulta_MPP consulta, PasoAPensionadoDestinoDet_MPP destinoDet = null)
        {
            List<Dictionary<string, PasoAPensionadoValor_M>> resultadoConsultaLista;

            try
            {
                if (consulta.TIPOORIGEN == "L")
                {
                    resultadoConsultaLista = _pasoANominaPensionadoBD.ObtenerResultadoConsulta(consulta.CONSULTA, parametros, _formatoFecha);
                }
                else if (consulta.TIPOORIGEN == "P")
                {
                    var response = PasoANominaAccion(PasoANominaAccionEnum.ObtenerResultadoConsulta, new PasoANominaRequest_M()
                    {
                        Consulta = consulta.CONSULTA,
                        Parametros = parametros,
                        FormatoFecha = _formatoFecha
                    });

                    resultadoConsultaLista = response.ResultadoLista;
                }
                else
                {
                    throw new ApplicationException("Tipo de origen de consulta desconocido. Valor: " + consulta.TIPOORIGEN);
                }

                if (consulta.MULTIPLESREGISTROS == "N" && resultadoConsultaLista.Count > 1)
                    throw new ApplicationException(string.Format("Error: La consulta con identificador {0}{1} devuelve mas de un resultado",
                        consulta.CODPASOAPENSIONADOCONSULTA, (destinoDet != null ? " configurada para el destino " + destinoDet?.DESTINO + "." + destinoDet?.DESTINOCAMPO : "")));
            }
            catch (Exception ex)
            {
                string mensajeError = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                throw new ApplicationException(string.Format("Error ejecutando la consulta con identificador {0}. {1}", consulta.CODPASOAPENSIONADOCONSULTA, mensajeError));
            }

            return resultadoConsultaLista;
        }

        /// <summary>
        /// Local handler for the ObtenerResultadoConsulta action, on its own BD over the pensioners
        /// Motor.
        /// </summary>
        private List<Dictionary<string, PasoAPensionadoValor_M>> ObtenerResultadoConsulta(string consulta, Dictionary<string, string> parametros, string formatoFecha, Motor motorPensionados)
        {
            using (var pasoANominaPensionadoBD = new PasoANominaPensionadoBD(motorPensionados))
            {
                return pasoANominaPensionadoBD.ObtenerResultadoConsulta(consulta, parametros, formatoFecha);
            }
        }

        /// <summary>
        /// Checks the whole row set before anything is resolved and stops at the first failing
        /// rule; the catch then lists the rows of that rule.
        /// </summary>
        private void ValidarPasoAPensionadoConfiguracion(List<PasoAPensionado_M> pasoAPensionadoLista)
        {
            // Allowed codes; a destination with ACCION U or R requires each of its columns to
            // carry S, U or UN.
            var acciones = new string[] { "S", "I", "U", "R" };
            var accionesColumna = new string[] { "S", "U", "UN" };
            var accionesQueObliganAccionColumna = new string[] { "U", "R" };
            var tiposOrigen = new string[] { "VFI", "CON", "REF", "REFDOC", "EMP", "VIN", "VDE", "PEN", "EMB", "NPE", "CBC" };
            var tiposValor = new string[] { "C", "N", "F" };

            IEnumerable<PasoAPensionado_M> pasoAPensionadoValidaciones = null;

            try
            {
                if (pasoAPensionadoLista == null || !pasoAPensionadoLista.Any())
                    throw new ApplicationException("No fue posible cargar la configuración para el paso a nomina");

                pasoAPensionadoValidaciones = pasoAPensionadoLista.Where(x => !acciones.Contains(x.PasoAPensionadoDestino.ACCION));
                if (pasoAPensionadoValidaciones != null && pasoAPensionadoValidaciones.Any())
                    throw new ApplicationException("Acción desconocida. (Acciones válidas: " + string.Join(", ", acciones) + ")");

                // R is limited to EMPLEADO_TPP, whose existence check in Existe goes by document
                // type and number instead of key columns.
                pasoAPensionadoValidaciones = pasoAPensionadoLista.Where(x => x.PasoAPensionadoDestino.ACCION == "R" && x.PasoAPensionadoDestino.DESTINO != "EMPLEADO_TPP");
                if (pasoAPensionadoValidaciones != null && pasoAPensionadoValidaciones.Any())
                    throw new ApplicationException("La acción R solo es válida par el destino EMPLEADO_TPP");

                pasoAPensionadoValidaciones = pasoAPensionadoLista.Where(x => accionesQueObliganAccionColumna.Contains(x.PasoAPensionadoDestino.ACCION) && !accionesColumna.Contains(x.PasoAPensionadoDestinoDet.ACCION));
                if (pasoAPensionadoValidaciones != null && pasoAPensionadoValidaciones.Any())
                    throw new ApplicationException("Acción columna desconocida. (Acciones columna válidas: " + string.Join(", ", accionesColumna) + ")");

                pasoAPensionadoValidaciones = pasoAPensionadoLista.Where(x => !tiposOrigen.Contains(x.PasoAPensionadoDestinoDet.TIPOORIGEN));
                if (pasoAPensionadoValidaciones != null && pasoAPensionadoValidaciones.Any())
                    throw new ApplicationException("Tipo de origen desconocido. (Tipos de origen válidos: " + string.Join(", ", tiposOrigen) + ")");

                // VFI rows need a non-blank VALORFIJO and a TIPOVALORFIJO of C, N or F.
                pasoAPensionadoValidaciones = pasoAPensionadoLista.Where(x => x.PasoAPensionadoDestinoDet.TIPOORIGEN == "VFI" && (string.IsNullOrWhiteSpace(x.PasoAPensionadoDestinoDet.VALORFIJO) || string.IsNullOrWhiteSpace(x.PasoAPensionadoDestinoDet.TIPOVALORFIJO) || !tiposValor.Contains(x.PasoAPensionadoDestinoDet.TIPOVALORFIJO)));
                if (pasoAPensionadoValidaciones != null && pasoAPensionadoValidaciones.Any())
                    throw new ApplicationException("Error en la configuración de un tipo origen VF. (Tipos de valor válidos: " + string.Join(", ", tiposValor) + ")");

                // CON rows need both a linked consulta and the column to read from it.
                pasoAPensionadoValidaciones = pasoAPensionadoLista.Where(x => x.PasoAPensionadoDestinoDet.TIPOORIGEN == "CON" && (x.PasoAPensionadoConsulta == null || string.IsNullOrWhiteSpace(x.PasoAPensionadoDestinoDet.CONSULTACAMPO)));
                if (pasoAPensionadoValidaciones != null && pasoAPensionadoValidaciones.Any())
                    throw new ApplicationException("Error en la configuración de un tipo origen CON");

                // The referenced column must resolve earlier: in the same destination with a lower
                // column ORDEN, or in a destination with a lower destination ORDEN. E.g. a REF in
                // destination ORDEN 3 to a column of destination ORDEN 1 passes; one pointing at
                // destination ORDEN 5 fails.
                pasoAPensionadoValidaciones = pasoAPensionadoLista.Where(x => x.PasoAPensionadoDestinoDet.TIPOORIGEN == "REF" && !pasoAPensionadoLista.Any(y => y.PasoAPensionadoDestinoDet.DESTINO == x.PasoAPensionadoDestinoDet.DESTINOREF && y.PasoAPensionadoDestinoDet.DESTINOCAMPO == x.PasoAPensionadoDestinoDet.DESTINOCAMPOREF && (y.PasoAPensionadoDestinoDet.DESTINO == x.PasoAPensionadoDestinoDet.DESTINO || y.PasoAPensionadoDestino.ORDEN < x.PasoAPensionadoDestino.ORDEN) && (y.PasoAPensionadoDestinoDet.DESTINO != x.PasoAPensionadoDestinoDet.DESTINO || y.PasoAPensionadoDestinoDet.ORDEN < x.PasoAPensionadoDestinoDet.ORDEN)));
                if (pasoAPensionadoValidaciones != null && pasoAPensionadoValidaciones.Any())
                    throw new ApplicationException("Error en la configuración de un tipo origen REF");

                // REFDOC targets are looked up in _destinoListaDoc; on a new instance that list is
                // empty during the DOC pass, so REFDOC rows pass only in the beneficiary
                // configuration.
                pasoAPensionadoValidaciones = pasoAPensionadoLista.Where(x => x.PasoAPensionadoDestinoDet.TIPOORIGEN == "REFDOC" && !_destinoListaDoc.Any(y => y.Destino.DESTINO == x.PasoAPensionadoDestinoDet.DESTINOREF && y.DestinoDetLista.Any(z => z.DESTINOCAMPO == x.PasoAPensionadoDestinoDet.DESTINOCAMPOREF)));
                if (pasoAPensionadoValidaciones != null && pasoAPensionadoValidaciones.Any())
                    throw new ApplicationException("Error en la configuración de un tipo origen REFDOC");

                // VIN needs EMPLEADO_TPP.CODEMPLEADO in another destination with a lower ORDEN;
                // the VDE rule below asks the same of VINCULACION_TPP.NUMVINCULACION. Other
                // origins are checked only while resolving.
                pasoAPensionadoValidaciones = pasoAPensionadoLista.Where(x => x.PasoAPensionadoDestinoDet.TIPOORIGEN == "VIN" && !pasoAPensionadoLista.Any(y => y.PasoAPensionadoDestinoDet.DESTINO == "EMPLEADO_TPP" && y.PasoAPensionadoDestinoDet.DESTINOCAMPO == "CODEMPLEADO" && y.PasoAPensionadoDestinoDet.DESTINO != x.PasoAPensionadoDestinoDet.DESTINO && y.PasoAPensionadoDestino.ORDEN < x.PasoAPensionadoDestino.ORDEN));
                if (pasoAPensionadoValidaciones != null && pasoAPensionadoValidaciones.Any())
                    throw new ApplicationException("Error en la configuración de un tipo origen VIN");

                pasoAPensionadoValidaciones = pasoAPensionadoLista.Where(x => x.PasoAPensionadoDestinoDet.TIPOORIGEN == "VDE" && !pasoAPensionadoLista.Any(y => y.PasoAPensionadoDestinoDet.DESTINO == "VINCULACION_TPP" && y.PasoAPensionadoDestinoDet.DESTINOCAMPO == "NUMVINCULACION" && y.PasoAPensionadoDestinoDet.DESTINO != x.PasoAPensionadoDestinoDet.DESTINO && y.PasoAPensionadoDestino.ORDEN < x.PasoAPensionadoDestino.ORDEN));
                if (pasoAPensionadoValidaciones != null && pasoAPensionadoValidaciones.Any())
                    throw new ApplicationException("Error en la configuración de un tipo origen VDE");
            }
            catch (Exception ex)
            {
                var campoDestino = "";

                // Lists the rows of the last evaluated filter, e.g. "...: PENSION_TPP.CODPENSION
                // (BEN)"; when the empty-configuration check fails the filter is still null and
                // only the message is rethrown.
                if (pasoAPensionadoValidaciones != null && pasoAPensionadoValidaciones.Any())
                    campoDestino = string.Join(", ", pasoAPensionadoValidaciones.Select(x => x.PasoAPensionadoDestinoDet.DESTINO + "." + x.PasoAPensionadoDestinoDet.DESTINOCAMPO + " (" + x.PasoAPensionadoDestinoDet.TIPOPERSONA + ")")); ;

                throw new ApplicationException(ex.Message + (!string.IsNullOrWhiteSpace(campoDestino) ? ": " + campoDestino : ""));
            }
        }

        /// <summary>
        /// Turns resolved text into a SQL literal by type: "NULL" passes the text through
        /// unchanged, "N" must be numeric, "F" must parse with _formatoFecha and is rendered by
        /// Motor.Sql.Fecha, "C" is rendered by Motor.Sql.Cadena; any other type throws.
        /// </summary>
        private string ObtenerValorSql(string valor, string tipoValor)
        {
            if (tipoValor == "NULL")
            {
                // ESPECIAL PARA LOS CAMPOS QUE DEBAN QUEDAR NULL
                return valor;
            }
            else if (tipoValor == "N")
            {
                if (!Validar.EsNumero(valor))
                    throw new ApplicationException("Error convirtiendo a número. Valor: " + valor);

                // A comma becomes the SQL decimal point, e.g. "1234,5" → 1234.5.
                return valor.ToString().Replace(",", ".");
            }
            else if (tipoValor == "F")
            {
                try
                {
                    DateTime campo = DateTime.ParseExact(valor, _formatoFecha, null);
                    return Motor.Sql.Fecha(campo);
                }
                catch
                {
                    throw new ApplicationException("Error convirtiendo a fecha. Valor: " + valor + ". Recuerde que el formato es: " + _formatoFecha);
                }
            }
            else if (tipoValor == "C")
            {
                return Motor.Sql.Cadena(valor);
            }
            else
                throw new ApplicationException("Tipo de valor desconocido. Tipo: " + tipoValor);
        }

        /// <summary>
        /// With CODALIASNUMERO set, VALOR is mapped through that alias and the result is emitted as
        /// a 'C' literal; an empty mapping throws instead of writing a blank value.
        /// </summary>
        private void AplicarHomologacion(PasoAPensionadoDestinoDet_MPP destinoDet)
        {
            if (!string.IsNullOrWhiteSpace(destinoDet.CODALIASNUMERO))
            {
                var valorHomologado = Motor.LeerAliasNumero(destinoDet.CODALIASNUMERO, destinoDet.VALOR, "");

                if (string.IsNullOrWhiteSpace(valorHomologado))
                    throw new ApplicationException("No fue posible resolver la homologación. CodAliasNumero: " + destinoDet.CODALIASNUMERO + ", CodEntrada: " + destinoDet.VALOR);

                destinoDet.VALORSQL = ObtenerValorSql(valorHomologado, "C");
            }
        }

        private string ObtenerCodEmpleadoNuevo(PasoAPensionadoDestino_MPP destino, List<PasoAPensionadoDestinoDet_MPP> destinoDetLista)
        {
            if (destino.ACCION == "I")
            {
                return ObtenerCodEmpleadoNuevoI();
            }
            else
            {
                var codTipoDocumento = destinoDetLista.FirstOrDefault(x => x.DESTINOCAMPO == "CODTIPODOCUMENTO")?.VALOR ?? "";
                var numeroDocumento = destinoDetLista.FirstOrDefault(x => x.DESTINOCAMPO == "NUMDOCUMENTO")?.VALOR ?? "";

                if (!Validar.EsNumero(codTipoDocumento))
                    throw new ApplicationException("No fue posible cargar el CODTIPODOCUMENTO para obtener el código del empleado");

                if (string.IsNullOrWhiteSpace(numeroDocumento))
                    throw new ApplicationException("No fue posible cargar el NUMDOCUMENTO para obtener el código del empleado");

                var response = PasoANominaAccion(PasoANominaAccionEnum.ObtenerCodEmpleado, new PasoANominaRequest_M()
                {
                    CodTipoDocumento = Convert.ToDecimal(codTipoDocumento),
                    NumeroDocumento = numeroDocumento
                });

                var codEmpleado = response.CodEmpleadoOpcional;

                if (destino.ACCION == "U" && codEmpleado == null)
                    throw new ApplicationException("No fue posible cargar el CODEMPLEADO para el tipo documento: " + codTipoDocumento + ", numero documento: " + numeroDocumento);

                if (codEmpleado != null)
                    return codEmpleado.Value.ToString("#0");
                else
                    return ObtenerCodEmpleadoNuevoI();
            }
        }

        /// <summary>
        /// The first request reads the maximum and stores max + 1, e.g. 500 → 501; each later
        /// request in the same run increments the stored value and returns it, 502, 503 and so on.
        /// </summary>
        private string ObtenerCodEmpleadoNuevoI()
        {
            var tabla = "EMPLEADO_TPP";
            decimal codEmpleado;

            if (_llavePrimariaTomada.ContainsKey(tabla))
            {
                codEmpleado = _llavePrimariaTomada[tabla];
                _llavePrimariaTomada[tabla] = ++codEmpleado;

                return codEmpleado.ToString("#0");
            }
            else
            {
                var response = PasoANominaAccion(PasoANominaAccionEnum.ObtenerCodEmpleadoMax);

                codEmpleado = response.CodEmpleado;
                _llavePrimariaTomada.Add(tabla, ++codEmpleado);

                return codEmpleado.ToString("#0");
            }
        }

        /// <summary>
        /// Local handler; the caller treats a null result as no matching employee.
        /// </summary>
        private decimal? ObtenerCodEmpleado(decimal codTipoDocumento, string numeroDocumento, Motor motorPensionados)
        {
            using (var pasoANominaPensionadoBD = new PasoANominaPensionadoBD(motorPensionados))
            {
                return pasoANominaPensionadoBD.ObtenerCodEmpleado(Convert.ToDecimal(codTipoDocumento), numeroDocumento);
            }
        }

        /// <summary>
        /// Local handler; like the other *Max helpers it opens and disposes its own BD on the
        /// pensioners Motor.
        /// </summary>
        private decimal ObtenerCodEmpleadoMax(Motor motorPensionados)
        {
            using (var pasoANominaPensionadoBD = new PasoANominaPensionadoBD(motorPensionados))
            {
                return pasoANominaPensionadoBD.ObtenerCodEmpleadoMax();
            }
        }

        /// <summary>
        /// Not cached in _llavePrimariaTomada: every call fetches the employee's existing
        /// vinculaciones and lets PensionadoPrc.ObtenerNumVinculacionNueva choose the next number
        /// from them.
        /// </summary>
        private string ObtenerNumVinculacionNueva(decimal codEmpleado)
        {
            var response = PasoANominaAccion(PasoANominaAccionEnum.ObtenerNumVinculacionLista, new PasoANominaRequest_M()
            {
                CodEmpleado = codEmpleado
            });

            return PensionadoPrc.ObtenerNumVinculacionNueva(codEmpleado, response.NumVinculacionLista).ToString("#0");
        }

        private decimal ObtenerNumVinculacionMax(decimal codEmpleado, Motor motorPensionados)
        {
            using (var pasoANominaPensionadoBD = new PasoANominaPensionadoBD(motorPensionados))
            {
                return pasoANominaPensionadoBD.ObtenerNumVinculacionMax(codEmpleado);
            }
        }

        private List<decimal> ObtenerNumVinculacionLista(decimal codEmpleado, Motor motorPensionados)
        {
            using (var pasoANominaPensionadoBD = new PasoANominaPensionadoBD(motorPensionados))
            {
                return pasoANominaPensionadoBD.ObtenerNumVinculacionLista(codEmpleado);
            }
        }

        /// <summary>
        /// The counter key combines table and parent vinculacion, e.g. VINCULACIONDET_TPP-1234, so
        /// each vinculacion numbers its details on its own; max 0 → 1, max 3 → 4, then 5.
        /// </summary>
        private string ObtenerVinculacionDetNueva(decimal numVinculacion)
        {
            var tabla = string.Format("{0}-{1:#0}", "VINCULACIONDET_TPP", numVinculacion);
            decimal vinculacionDet;

            if (_llavePrimariaTomada.ContainsKey(tabla))
            {
                vinculacionDet = _llavePrimariaTomada[tabla];
                _llavePrimariaTomada[tabla] = ++vinculacionDet;

                return vinculacionDet.ToString("#0");
            }
            else
            {
                var response = PasoANominaAccion(PasoANominaAccionEnum.ObtenerVinculacionDetMax, new PasoANominaRequest_M()
                {
                    NumVinculacion = numVinculacion
                });

                vinculacionDet = response.VinculacionDet;
                vinculacionDet = vinculacionDet == 0 ? decimal.One : ++vinculacionDet;
                _llavePrimariaTomada.Add(tabla, vinculacionDet);

                return vinculacionDet.ToString("#0");
            }
        }

        private decimal ObtenerVinculacionDetMax(decimal numVinculacion, Motor motorPensionados)
        {
            using (var pasoANominaPensionadoBD = new PasoANominaPensionadoBD(motorPensionados))
            {
                return pasoANominaPensionadoBD.ObtenerVinculacionDetMax(numVinculacion);
            }
        }

        /// <summary>
        /// One counter for the whole run, since PENSION_TPP keys do not depend on a parent value.
        /// </summary>
        private string ObtenerCodPensionNuevo()
        {
            var tabla = "PENSION_TPP";
            decimal codPension;

            if (_llavePrimariaTomada.ContainsKey(tabla))
            {
                codPension = _llavePrimariaTomada[tabla];
                _llavePrimariaTomada[tabla] = ++codPension;

                return codPension.ToString("#0");
            }
            else
            {
                var response = PasoANominaAccion(PasoANominaAccionEnum.ObtenerCodPensionMax);

                codPension = response.CodPension;
                _llavePrimariaTomada.Add(tabla, ++codPension);

                return codPension.ToString("#0");
            }
        }

        private decimal ObtenerCodPensionMax(Motor motorPensionados)
        {
            using (var pasoANominaPensionadoBD = new PasoANominaPensionadoBD(motorPensionados))
            {
                return pasoANominaPensionadoBD.ObtenerCodPensionMax();
            }
        }

        /// <summary>
        /// Counted per vinculacion, e.g. key EMBARGO_TCL-1234 with max 2 → 3, then 4.
        /// </summary>
        private string ObtenerNumEmbargoNuevo(decimal numVinculacion)
        {
            var tabla = string.Format("{0}-{1:#0}", "EMBARGO_TCL", numVinculacion);
            decimal numEmbargo;

            if (_llavePrimariaTomada.ContainsKey(tabla))
            {
                numEmbargo = _llavePrimariaTomada[tabla];
                _llavePrimariaTomada[tabla] = ++numEmbargo;

                return numEmbargo.ToString("#0");
            }
            else
            {
                var response = PasoANominaAccion(PasoANominaAccionEnum.ObtenerNumEmbargoMax, new PasoANominaRequest_M()
                {
                    NumVinculacion = numVinculacion
                });

                numEmbargo = response.NumEmbargo;
                _llavePrimariaTomada.Add(tabla, ++numEmbargo);

                return numEmbargo.ToString("#0");
            }
        }

        private decimal ObtenerNumEmbargoMax(decimal numVinculacion, Motor motorPensionados)
        {
            using (var pasoANominaPensionadoBD = new PasoANominaPensionadoBD(motorPensionados))
            {
                return pasoANominaPensionadoBD.ObtenerNumEmbargoMax(numVinculacion);
            }
        }

        /// <summary>
        /// The key includes vinculacion and concept, e.g. NOVPERIODICA_TCL-1234-&lt;concept&gt;, so
        /// each concept keeps a separate sequence.
        /// </summary>
        private string ObtenerSecuenciaNovPeriodicaNuevo(decimal numVinculacion, string codConcepto)
        {
            var tabla = string.Format("{0}-{1:#0}-{2}", "NOVPERIODICA_TCL", numVinculacion, codConcepto);
            decimal secuencia;

            if (_llavePrimariaTomada.ContainsKey(tabla))
            {
                secuencia = _llavePrimariaTomada[tabla];
                _llavePrimariaTomada[tabla] = ++secuencia;

                return secuencia.ToString("#0");
            }
            else
            {
                var response = PasoANominaAccion(PasoANominaAccionEnum.ObtenerSecuenciaNovPeriodicaMax, new PasoANominaRequest_M()
                {
                    NumVinculacion = numVinculacion,
                    CodConcepto = codConcepto
                });

                // The maximum comes back in the CodNovPeridica response field.
                secuencia = response.CodNovPeridica;
                _llavePrimariaTomada.Add(tabla, ++secuencia);

                return secuencia.ToString("#0");
            }
        }

        private decimal ObtenerSecuenciaNovPeriodicaMax(decimal numVinculacion, string codConcepto, Motor motorPensionados)
        {
            using (var pasoANominaPensionadoBD = new PasoANominaPensionadoBD(motorPensionados))
            {
                return pasoANominaPensionadoBD.ObtenerSecuenciaNovPeriodicaMax(numVinculacion, codConcepto);
            }
        }

        /// <summary>
        /// One counter for the whole run, like PENSION_TPP.
        /// </summary>
        private string ObtenerCodCuentaBancariaNuevo()
        {
            var tabla = "CUENTASBANCARIAS_TPP";
            decimal codCuentaBancaria;

            if (_llavePrimariaTomada.ContainsKey(tabla))
            {
                codCuentaBancaria = _llavePrimariaTomada[tabla];
                _llavePrimariaTomada[tabla] = ++codCuentaBancaria;

                return codCuentaBancaria.ToString("#0");
            }
            else
            {
                var response = PasoANominaAccion(PasoANominaAccionEnum.ObtenerCodCuentaBancariaMax);

                codCuentaBancaria = response.CodCuentaBancaria;
                _llavePrimariaTomada.Add(tabla, ++codCuentaBancaria);

                return codCuentaBancaria.ToString("#0");
            }
        }

        private decimal ObtenerCodCuentaBancariaMax(Motor motorPensionados)
        {
            using (var pasoANominaPensionadoBD = new PasoANominaPensionadoBD(motorPensionados))
            {
                return pasoANominaPensionadoBD.ObtenerCodCuentaBancariaMax();
            }
        }

        /// <summary>
        /// Fails if the keyed row exists, unless validarExistencia is false as in CrearReplace.
        /// Columns and values use the same sort, ORDEN then name, so they stay aligned, e.g. INSERT
        /// INTO VINCULACION_TPP (CODEMPLEADO, NUMVINCULACION) VALUES (501, 7); every detail is
        /// included whatever its column ACCION.
        /// </summary>
        private string CrearInsert(PasoAPensionadoDestino_MPP destino, List<PasoAPensionadoDestinoDet_MPP> destinoDetLista, bool validarExistencia = true)
        {
            if (validarExistencia && Existe(destino, destinoDetLista))
                throw new ApplicationException("Ya existe el registro que intenta insertar en " + destino.DESTINO);

            var campos = string.Join(", ", destinoDetLista.OrderBy(x => x.ORDEN).ThenBy(x => x.DESTINOCAMPO).Select(x => x.DESTINOCAMPO));
            var values = string.Join(", ", destinoDetLista.OrderBy(x => x.ORDEN).ThenBy(x => x.DESTINOCAMPO).Select(x => x.VALORSQL));

            var query = "INSERT INTO " + destino.DESTINO + " (" + campos + ") VALUES (" + values + ")";

            return query;
        }

        /// <summary>
        /// Requires the row to exist. SET lists non-key columns with column ACCION U or UN, and UN
        /// only fills a NULL, e.g. FECHAFIN = CASE WHEN FECHAFIN IS NOT NULL THEN FECHAFIN ELSE
        /// &lt;value&gt; END. WHERE joins the ESLLAVEPRIMARIA 'S' columns with AND, and columns
        /// with ACCION S stay out of SET.
        /// </summary>
        private string CrearUpdate(PasoAPensionadoDestino_MPP destino, List<PasoAPensionadoDestinoDet_MPP> destinoDetLista, bool validarExistencia = true)
        {
            if (validarExistencia && !Existe(destino, destinoDetLista))
                throw new ApplicationException("No existe el registro que intenta actualizar en " + destino.DESTINO);

            var update = string.Join(", ", destinoDetLista.Where(x => x.ESLLAVEPRIMARIA == "N" && (x.ACCION == "U" || x.ACCION == "UN")).OrderBy(x => x.ORDEN).ThenBy(x => x.DESTINOCAMPO).Select(x => x.DESTINOCAMPO + " = " + (x.ACCION == "UN" ? "CASE WHEN " + x.DESTINOCAMPO + " IS NOT NULL THEN " + x.DESTINOCAMPO + " ELSE " + x.VALORSQL + " END" : x.VALORSQL)));
            var where = string.Join(" AND ", destinoDetLista.Where(x => x.ESLLAVEPRIMARIA == "S").OrderBy(x => x.ORDEN).ThenBy(x => x.DESTINOCAMPO).Select(x => x.DESTINOCAMPO + " = " + x.VALORSQL));
            var query = "UPDATE " + destino.DESTINO + " SET " + update + " WHERE " + where;

            return query;
        }

        /// <summary>
        /// Checks existence once and skips the repeated check inside the chosen builder.
        /// </summary>
        private string CrearReplace(PasoAPensionadoDestino_MPP destino, List<PasoAPensionadoDestinoDet_MPP> destinoDetLista)
        {
            var exite = Existe(destino, destinoDetLista);
            if (!exite)
                return CrearInsert(destino, destinoDetLista, false);
            else
                return CrearUpdate(destino, destinoDetLista, false);
        }

        /// <summary>
        /// EMPLEADO_TPP is matched by document; other tables by their key columns, sent to the
        /// Existe action as a table name plus WHERE text.
        /// </summary>
        private bool Existe(PasoAPensionadoDestino_MPP destino, List<PasoAPensionadoDestinoDet_MPP> destinoDetLista)
        {
            if (destino.DESTINO == "EMPLEADO_TPP")
            {
                return ExisteEmpleado(destinoDetLista);
            }
            else
            {
                var where = string.Join(" AND ", destinoDetLista.Where(x => x.ESLLAVEPRIMARIA == "S").OrderBy(x => x.ORDEN).ThenBy(x => x.DESTINOCAMPO).Select(x => x.DESTINOCAMPO + " = " + x.VALORSQL));
                var query = "SELECT * FROM " + destino.DESTINO + " WHERE " + where;

                var response = PasoANominaAccion(PasoANominaAccionEnum.Existe, new PasoANominaRequest_M()
                {
                    Destino = destino.DESTINO,
                    Where = where
                });

                return response.Existe;
            }
        }

        /// <summary>
        /// Local handler; errors are rewrapped with the destination name.
        /// </summary>
        private bool Existe(string destino, string where, Motor motorPensionados)
        {
            using (var pasoANominaPensionadoBD = new PasoANominaPensionadoBD(motorPensionados))
            {
                try
                {
                    return pasoANominaPensionadoBD.Existe(destino, where);
                }
                catch (Exception ex)
                {
                    var mensajeError = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                    throw new ApplicationException("Error ejecutando el query de validación de existencia en " + destino + ". " + mensajeError);
                }
            }
        }

        /// <summary>
        /// Needs CODTIPODOCUMENTO and NUMDOCUMENTO resolved before the existence check runs, which
        /// happens when the statement is rendered.
        /// </summary>
        private bool ExisteEmpleado(List<PasoAPensionadoDestinoDet_MPP> destinoDetLista)
        {
            var codTipoDocumento = destinoDetLista.FirstOrDefault(x => x.DESTINOCAMPO == "CODTIPODOCUMENTO")?.VALOR ?? "";
            var numeroDocumento = destinoDetLista.FirstOrDefault(x => x.DESTINOCAMPO == "NUMDOCUMENTO")?.VALOR ?? "";

            if (!Validar.EsNumero(codTipoDocumento))
                throw new ApplicationException("No fue posible cargar el CODTIPODOCUMENTO para validar la existencia del empleado");

            if (string.IsNullOrWhiteSpace(numeroDocumento))
                throw new ApplicationException("No fue posible cargar el NUMDOCUMENTO para validar la existencia del empleado");

            var response = PasoANominaAccion(PasoANominaAccionEnum.ExisteEmpleado, new PasoANominaRequest_M()
            {
                CodTipoDocumento = Convert.ToDecimal(codTipoDocumento),
                NumeroDocumento = numeroDocumento
            });

            return response.Existe;
        }

        private bool ExisteEmpleado(decimal codTipoDocumento, string numeroDocumento, Motor motorPensionados)
        {
            using (var pasoANominaPensionadoBD = new PasoANominaPensionadoBD(motorPensionados))
            {
                return pasoANominaPensionadoBD.ExisteEmpleado(codTipoDocumento, numeroDocumento);
            }
        }
        #endregion

        /// <summary>
        /// Shortcut for actions that take no input.
        /// </summary>
        private PasoANominaResponse_M PasoANominaAccion(PasoANominaAccionEnum accion)
        {
            return PasoANominaAccion(accion, new PasoANominaRequest_M());
        }

        /// <summary>
        /// Single dispatch point for data actions. With the appSettings flag at "S" the action runs
        /// in-process via PasoANominaAccionLocal; otherwise it is posted to the PASNOM_APIURI
        /// endpoint with the connection of the first entity marked USARAPI "S", and the response is
        /// read from the same fields.
        /// </summary>
        private PasoANominaResponse_M PasoANominaAccion(PasoANominaAccionEnum accion, PasoANominaRequest_M request)
        {
            // Read on every call, so each action follows the current setting.
            string usaBDFOMAG = System.Configuration.ConfigurationManager.AppSettings["UsaBDFOMAG"];
            PasoANominaResponse_M response;

            if (usaBDFOMAG == "S")
            {
                response = PasoANominaAccionLocal(accion, request);
            }
            else
            {
                using (var prc = new PrestacionEconomicaPrc(Motor))
                {
                    var entidad = prc.SeleccionarEntidadLista().FirstOrDefault(x => x.USARAPI == "S");

                    if (entidad == null)
                        throw new ApplicationException("No se encontró entidad para usar API");

                    string pasoANominaAPIUri = Motor.LeerConfiguracion2EF("PASNOM_APIURI", "");

                    if (string.IsNullOrWhiteSpace(pasoANominaAPIUri))
                        throw new ApplicationException("No se encontró configurada la url del endpoint");

                    var conexion = prc.SeleccionarConexion(entidad.CODCONEXION);

                    // Only the remote path stamps the action into the request; the local path
                    // receives it as an argument.
                    request.Accion = accion;
                    response = prc.ClienteHttpPrestaciones<PasoANominaResponse_M, PasoANominaRequest_M>(pasoANominaAPIUri, request, conexion);
                }
            }

            return response;
        }

        /// <summary>
        /// Runs one action against a pensioners Motor obtained on each call and fills only the
        /// response field for that action, leaving the rest at defaults.
        /// QueryNovedadVinculacionPensionLista is the one handler that does not take this Motor; it
        /// gets the GALBEDEX Motor itself.
        /// </summary>
        public PasoANominaResponse_M PasoANominaAccionLocal(PasoANominaAccionEnum accion, PasoANominaRequest_M request)
        {
            var motorPensionados = PrestacionPrc.ObtenerMotorPensionados(Motor);
            PasoANominaResponse_M response = new PasoANominaResponse_M();

            switch (accion)
            {
                case PasoANominaAccionEnum.AsignarUsuario:
                    response.Usuario = AsignarUsuario(request.NumVinculacion, motorPensionados);
                    break;
                case PasoANominaAccionEnum.AsignarUsuarioBeneficiario:
                    AsignarUsuarioBeneficiario(request.Usuario, request.NumVinculacionLista, motorPensionados);
                    break;
                case PasoANominaAccionEnum.EjecutarQueriesPasoANomina:
                    EjecutarQueriesPasoANomina(request.QueryDinamicoDoc, request.QueryDinamicoBenLista, request.Parametros, request.VinculacionesBeneficiarios, motorPensionados);
                    break;
                case PasoANominaAccionEnum.ObtenerResultadoConsulta:
                    response.ResultadoLista = ObtenerResultadoConsulta(request.Consulta, request.Parametros, request.FormatoFecha, motorPensionados);
                    break;
                case PasoANominaAccionEnum.ObtenerCodEmpleado:
                    response.CodEmpleadoOpcional = ObtenerCodEmpleado(request.CodTipoDocumento, request.NumeroDocumento, motorPensionados);
                    break;
                case PasoANominaAccionEnum.ObtenerCodEmpleadoMax:
                    response.CodEmpleado = ObtenerCodEmpleadoMax(motorPensionados);
                    break;
                case PasoANominaAccionEnum.ObtenerNumVinculacionMax:
                    response.NumVinculacion = ObtenerNumVinculacionMax(request.CodEmpleado, motorPensionados);
                    break;
                case PasoANominaAccionEnum.ObtenerVinculacionDetMax:
                    response.VinculacionDet = ObtenerVinculacionDetMax(request.NumVinculacion, motorPensionados);
                    break;
                case PasoANominaAccionEnum.ObtenerCodPensionMax:
                    response.CodPension = ObtenerCodPensionMax(motorPensionados);
                    break;
                case PasoANominaAccionEnum.ObtenerNumEmbargoMax:
                    response.NumEmbargo = ObtenerNumEmbargoMax(request.NumVinculacion, motorPensionados);
                    break;
                case PasoANominaAccionEnum.ObtenerSecuenciaNovPeriodicaMax:
                    response.CodNovPeridica = ObtenerSecuenciaNovPeriodicaMax(request.NumVinculacion, request.CodConcepto, motorPensionados);
                    break;
                case PasoANominaAccionEnum.ObtenerCodCuentaBancariaMax:
                    response.CodCuentaBancaria = ObtenerCodCuentaBancariaMax(motorPensionados);
                    break;
                case PasoANominaAccionEnum.Existe:
                    response.Existe = Existe(request.Destino, request.Where, motorPensionados);
                    break;
                case PasoANominaAccionEnum.ExisteEmpleado:
                    response.Existe = ExisteEmpleado(request.CodTipoDocumento, request.NumeroDocumento, motorPensionados);
                    break;
                case PasoANominaAccionEnum.QueryNovedadVinculacionPensionLista:
                    response.QueryLista = QueryNovedadVinculacionPensionLista(request.CodTipoDocumento, request.NumeroDocumento, request.NumVinculacion);
                    break;
                case PasoANominaAccionEnum.ObtenerNumVinculacionLista:
                    response.NumVinculacionLista = ObtenerNumVinculacionLista(request.CodEmpleado, motorPensionados);
                    break;
                default:
                    throw new ApplicationException(string.Format("Accion desconocida. Accion: {0}", accion));
            }

            return response;
        }
    }
}
