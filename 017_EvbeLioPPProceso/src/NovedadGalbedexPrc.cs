/*
 * Turns a staff-plan change (NovedadPlanta) into a health-affiliation novelty and sends it to a
 * remote affiliation service. ProcesarNovedadPlanta loads the employee, bond, bond detail and
 * pensioner record, and queries the person's remote state. It then picks a novelty type, either
 * from rule tables (ProcesarReglasHosvital, when ACTCONFHOS_VERSION is "2") or from a
 * configuration row followed by ordered overrides. It inserts the novelty and edits the affiliate
 * in one transaction on the entity's Motor, calling the private InteroperabilidadNovedad for
 * current-dated reported novelties; that call's result picks rollback or commit. The public
 * overload resends a stored novelty by raw type code, and each service call first logs in for an
 * AuthToken.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.OracleClient;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Proceso.ClienteHttp;
using EvbeLio.FM.BD;
using EvbeLio.FM.BD.Contexto;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using static EvbeLio.FM.Modelo.EnumFMTipoAfiliado;
using Empleado_MPP = FendaNo.Modelo.Particular.FM.Empleado_MPP;
using Novedad_MFM = FendaNo.Modelo.FM.Novedad_MFM;

using Docente_MPP = FendaNo.Modelo.PP.TO.Docente_MPP_TO;
using ClienteHttp = EVROLIN.HG.Proceso.ClienteHttp;
using Pensionado_MPP = FendaNo.Modelo.Pensionado.Pensionado_MPP;
namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Novedad del GALBEDEX
    /// </summary>
    public class NovedadGalbedexPrc : BasePrc
    {
        /// <summary>
        /// Built on the instance Motor. It serves ObtenerConfiguracionGalbedex in the version-1
        /// path, and ActualizarRespuestaHosvital in the public resend and as the fallback when the
        /// private send gets no NovedadBD. The novelty itself is written through a separate
        /// NovedadBD opened on the entity Motor.
        /// </summary>
        private NovedadBD _novedadBD;
        /// <summary>
        /// Looks up the current affiliate by document type and number (Seleccionar) or by number
        /// alone (CargarAfiliado). A null result switches off the ACTIVO checks and is required by
        /// the type-5 affiliate rule.
        /// </summary>
        private AfiliadoBD _afiliadoBD;
        /// <summary>
        /// Homologates codes through the alias tables: the HOSTIPDOC lookup of the retirement
        /// cause, and the request builders that receive it as an argument.
        /// </summary>
        private AliasNumeroDetPrc _aliasNumeroDetPrc;
        /// <summary>
        /// Stores a log row per service call with the serialized request and response, keyed by the
        /// novelty code parsed as an int.
        /// </summary>
        private LogHosvitalDB _logHosvitalDB;

        /// <summary>
        /// Se inicializa una nueva instancia de la clase <see cref="NovedadGalbedexPrc">NovedadGalbedexPrc</see>.
        /// </summary>
        public NovedadGalbedexPrc(Motor MotorBD) : base(MotorBD)
        {
            // The four helpers share the Motor handed to the base class. Any helper created later
            // on a different Motor (the entity Motor, for instance) is separate from these.
            _novedadBD = new NovedadBD(Motor);
            _afiliadoBD = new AfiliadoBD(Motor);
            _aliasNumeroDetPrc = new AliasNumeroDetPrc(Motor);
            _logHosvitalDB = new LogHosvitalDB(Motor);
        }

        /// <summary>
        /// Libera los recursos que utiliza el objeto actual.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The two database helpers are disposed only on the Dispose(true) path. On the
            // finalizer path the references are just cleared before the base class runs its own
            // cleanup.
            if (disposing)
            {
                _novedadBD.Dispose();
                _afiliadoBD.Dispose();
            }

            _novedadBD = null;
            _afiliadoBD = null;
            base.Dispose(disposing);
        }

        /// <summary>
        ///  Procesar una novedad del GALBEDEX y llevarla a la interfaz de salida
        /// </summary>
        /// <param name="novedadPlanta">novedad de la planta a procesar</param>
        public void ProcesarNovedadPlanta(NovedadPlanta novedadPlanta, bool esRetiro = false, decimal causalRetiro = 0, bool esActualizacionDatos = false, bool estaActivoSecretaria = false)
        {
            // Threshold for vinculacion.CODCAUSARETIRO in the version-1 override: a cause of 0 or
            // more passes, because 0 > -1.
            int BRA = -1;
            // vinculado stays null unless the pensioner is of type 2. In that case it holds the
            // causante's employee record and supplies the reference document of the novelty
            // instead of the employee's own.
            Empleado_MPP empleado, vinculado = null;
            Vinculacion_MPP vinculacion;
            // Filled from the pension-schema query only when the translated entity differs from
            // ENTPEN. It later forces NUEVOCODTIPOAFILIADO 4 for type-22 novelties of people
            // without a pensioner record.
            bool existeEnPensionadoConPension = false;
            Docente_MPP infoDocente;
            ConfiguracionGalbedex_MPP configuracionGalbedex;
            VinculacionDet_MPP vinculacionDet;

            //Verificar si el pensionado esta en la nomina
            string? valoresCodNivelContratacion = Motor.LeerEscalar("SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'PENCODVINCAT' AND CODENTRADA = " + Motor.Sql.Cadena("S"), "-1").ToString();
            decimal[] arrayValoresCodNivelContratacion = valoresCodNivelContratacion.Split(',').Select(decimal.Parse).ToArray();

            // Same parsing for PENCODVINCATBEN. The resulting list is matched against the latest
            // detail's CODNIVELCONTRATACION in the last version-1 override and in the
            // affiliate-type-5 update.
            string? valoresCvl = Motor.LeerEscalar("SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'PENCODVINCATBEN' AND CODENTRADA = " + Motor.Sql.Cadena("S"), "-1").ToString();
            decimal[] valoresCvlTempSoyPen = valoresCvl.Split(',').Select(decimal.Parse).ToArray();
            // Fixed contracting levels on which pensioners are moved to type 1, 6 or 22, depending
            // on whether the remote query found them and with which status.
            decimal[] valoresCvlTempSoyPenNoAplicaReService = new decimal[] { 5, 13, 14, 15, 49 };
            // Collects the grade, possession date, retirement cause and retirement date that the
            // retirement and data-update requests carry. It is filled just before the transaction
            // starts.
            DatosHosvital datosHosvital = new DatosHosvital();

            // Stays 0 unless the pensioner is of type 2.
            decimal codDocCausantePension = 0;
            Pensionado_MPP pensionado = null;
            // The pensioner lookup is keyed by the bond number, not the employee code. A null
            // result switches off every branch below that tests pensionado.
            using (PensionadoPrc _pensionadoPrc = new PensionadoPrc(Motor))
            {
                pensionado = _pensionadoPrc.SeleccionarPensionado(novedadPlanta.NumVinculacion);
            }

            //  Declarar interfaces y clases de negocio
            using (EmpleadoPrc empleadoPrc = new EmpleadoPrc(Motor))
            using (VinculacionPrc vinculacionPrc = new VinculacionPrc(Motor))
            using (VinculacionDetPrc vinculacionDetPrc = new VinculacionDetPrc(Motor))
            {
                // Precondition: employee, bond and latest bond detail must exist, because the code
                // after this block dereferences all three without checks.
                empleado = empleadoPrc.SeleccionarModelo(novedadPlanta.CodEmpleado);
                vinculacion = vinculacionPrc.SeleccionarModelo(novedadPlanta.NumVinculacion);
                infoDocente = vinculacionPrc.SeleccionarInfoDocente(novedadPlanta.NumVinculacion);
                vinculacionDet = vinculacionDetPrc.SeleccionarUltimaVincDetExistente(novedadPlanta.NumVinculacion);
                if (pensionado != null)
                {
                    // For a type-2 pensioner CODCAUSANTE must have a value, or .Value throws. The
                    // causante's employee record becomes the reference person on the novelty.
                    if (pensionado.CODPENSIONADOTIPO == 2)
                    {
                        codDocCausantePension = pensionado.CODCAUSANTE.Value;
                        vinculado = empleadoPrc.SeleccionarModelo(codDocCausantePension);
                    }
                }
            }


            //Busco la entidad para determinar si es GALBEDEX
            string entidadGALBEDEX = Motor.LeerConfiguracion2("ENTPEN", "-1");
            // The certificate's connection code is translated to a CODENTIDAD through ENTIDAD_TH
            // so it can be compared with the ENTPEN setting.
            string entidadActual = Motor.Certificado.Entidad;
            string entidad = "";

            // With ENTPEN unset (default "-1") the entity stays "" and the pension query is
            // skipped, so existeEnPensionadoConPension stays false. The entidadGALBEDEX == entidad
            // test in the version-1 block is then false as well.
            if (entidadGALBEDEX != "-1")
            {
                using (ClasesGeneralesBD clasesGeneralesDB = new ClasesGeneralesBD(Motor))
                {
                    entidad = clasesGeneralesDB.ObtenerDescripcion("ENTIDAD_TH", "CODCONEXION", Motor.Sql.Cadena(entidadActual), "CODENTIDAD");
                }
                // Only outside the ENTPEN entity is the pension schema asked, with action 15,
                // whether this document already has a pension.
                if (entidad != entidadGALBEDEX)
                {
                    AccionEsquemaPensionadosResult result = null;
                    using (PensionadoPrc pensionadoPrc = new PensionadoPrc(Motor))
                    {
                        // The returned result is dereferenced directly, so the call must return an
                        // object rather than null.
                        result = pensionadoPrc.AccionEsquemaPensionadosApi(15, new AccionEsquemaPensionados_M { CodTipoDocumento = empleado.CODTIPODOCUMENTO, NumeroDocumento = empleado.NUMDOCUMENTO });
                        existeEnPensionadoConPension = result.ExisteEnPensionadoConPension;
                    }
                }
            }

            //asigno el codigo de continuidad a una decimal
            decimal continuidadMotivo = 0;

            // May be null when the person has no affiliate row. The later overrides test for null
            // before reading ACTIVO.
            var afiliadoActual = _afiliadoBD.Seleccionar(empleado.CODTIPODOCUMENTO, empleado.NUMDOCUMENTO);
            // Queried affiliation types 4 and 5 are exempt from the cancellation-cause override to
            // 22 below.
            decimal[] valoresCausalRetiro = new decimal[] { 4, 5 };

            //Construir la novedad a guardar
            DateTime fechaDesafiliacion = DateTime.MinValue;

            // Stays null when the query neither succeeded nor reported an error, because
            // InteroperabilidadNovedadConsulta returns null in that case. The rules below branch
            // on "not found" versus "found with a StatusCode".
            RespuestaConsultaAfiliado respuestaConsulta = null;
            // The async query runs on the thread pool and is blocked on, so this method can stay
            // synchronous. An exception from the query surfaces through GetResult and aborts the
            // process before anything is written.
            Task.Run(async () =>
            {
                respuestaConsulta = await InteroperabilidadNovedadConsulta(empleado.NUMDOCUMENTO, empleado.CODTIPODOCUMENTO);
            }).GetAwaiter().GetResult();
            //Asignar codigo de continuidad a decimal
            if (vinculacion.CODCONTINUIDADMOTIVO != null)
            {
                // A null motive keeps 0, and that 0 is what the version-1 configuration lookup
                // receives.
                continuidadMotivo = (decimal)vinculacion.CODCONTINUIDADMOTIVO;
            }

            // "2" selects the rule-table path; any other value, including the default "1", uses
            // the configuration row and the overrides in the else branch. The same switch is read
            // again inside the transaction to choose how the affiliate is updated.
            if (Motor.LeerConfiguracion2EF("ACTCONFHOS_VERSION", "1") == "2")
            {
                // Without a query answer the status passed is "2" and existeHosvital is false, so
                // rule facts 5 and 9 both become "N". A null configuration means no rule group
                // matched, and the method returns without writing anything.
                configuracionGalbedex = ProcesarReglasHosvital(empleado, vinculacion, vinculacionDet, causalRetiro, (respuestaConsulta != null ? respuestaConsulta.StatusCode : "2"), (respuestaConsulta != null ? true : false));
                if (configuracionGalbedex == null)
                {
                    return;
                }

                // In the rule-table path the retirement cause comes from CODTITUASUSPEN, keyed by
                // the incoming situation code. A result of "0" (no row) keeps the caller's
                // causalRetiro, and esRetiro is left unchanged.
                string? causalRetiroAcutalizar = Motor.LeerEscalar($"SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = {Motor.Sql.Cadena("CODTITUASUSPEN")} AND CODENTRADA = {novedadPlanta.CodSituacionLaboral}", "0").ToString();

                if (causalRetiroAcutalizar != "0")
                {
                    causalRetiro = decimal.Parse(causalRetiroAcutalizar);
                }
            }
            else
            {
                //De acuerdo a la vinculacion y situacion laboral que llega de la planta, obtengo el tipo de novedad
                configuracionGalbedex = !esRetiro && !esActualizacionDatos ? _novedadBD.ObtenerConfiguracionGalbedex(novedadPlanta.CodVinculacionNovedad, novedadPlanta.CodSituacionLaboral, continuidadMotivo) :
                                      !esActualizacionDatos & esRetiro ? _novedadBD.ObtenerConfiguracionGalbedex(causalRetiro) :
                                       new ConfiguracionGalbedex_MPP
                                       {
                                           CODTIPONOVEDAD = 3,
                                           ESNOVEDADRETIRO = "N",
                                           REPORTAAHOSVITAL = "S"
                                       };
                
                // Inside the ENTPEN entity, a type-2 pensioner whose configured novelty is 2 and
                // whose bond already carries a cause of 0 or more becomes a retirement with that
                // cause, even if the caller passed none.
                if (entidadGALBEDEX == entidad && pensionado != null && pensionado.CODPENSIONADOTIPO == 2 && configuracionGalbedex.CODTIPONOVEDAD == 2 && vinculacion.CODCAUSARETIRO > BRA)
                {
                    causalRetiro = (decimal)vinculacion.CODCAUSARETIRO!;
                    esRetiro = true;
                }

                // A configuration marked as retirement, reached with no retirement flag and a
                // cause of 0, takes the first code of its comma list; "3,7" gives causalRetiro 3.
                // A cause already set is kept.
                if (!esRetiro && configuracionGalbedex.ESNOVEDADRETIRO.Contains("S") && causalRetiro == 0)
                {
                    decimal[]? causales = configuracionGalbedex.CAUSALRETIRO.Split(',').Select(decimal.Parse).ToArray();
                    if (causales != null)
                    {
                        causalRetiro = causales.First();
                    }
                    esRetiro = true;
                }

                // VINCDETCONF/CODVINCANT lists bond-novelty codes. A type-3 novelty that is not a
                // data update is dropped without writing when the latest detail's
                // CODVINCULACIONNOVEDAD is in that list.
                string? valoresCodvincDetConf = Motor.LeerEscalar($"SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'VINCDETCONF' AND CODENTRADA = {Motor.Sql.Cadena("CODVINCANT")}", "0").ToString();
                decimal[] valoresCodVinDetConfTempSoyPen = valoresCodvincDetConf.Split(',').Select(decimal.Parse).ToArray();

                if (!esActualizacionDatos && configuracionGalbedex.CODTIPONOVEDAD == 3)
                {
                    if (valoresCodVinDetConfTempSoyPen.Contains(vinculacionDet.CODVINCULACIONNOVEDAD))
                    {
                        return;
                    }
                }
                // A configuration whose REPORTAAHOSVITAL lacks 'S' ends the method with nothing
                // written. A reporting one must carry a novelty type other than 0.
                if (configuracionGalbedex.REPORTAAHOSVITAL.Contains('S'))
                {
                    if (configuracionGalbedex.CODTIPONOVEDAD == 0)
                        throw new ApplicationException("Tipo de novedad no puede ser vacio");
                }
                else
                {
                    //  No reportar este tipo de novedades al consolidador
                    return;
                }

                //GENERAR FECHA A PARTIR DATA HOSVITAL
                if (respuestaConsulta != null && respuestaConsulta.LaborProtection.Contains("S"))
                {
                    DateTime fechaHosvital = CrearFechaHosvital(respuestaConsulta.LaborProtectionInitDate);
                    if (Convert.ToDecimal(respuestaConsulta.AffiliationTypeCode) == (int)EnumFMTipoAfiliado.Cotizante)
                    {
                        fechaDesafiliacion = fechaHosvital.AddDays(90);
                    }
                    else if (Convert.ToDecimal(respuestaConsulta.AffiliationTypeCode) == (int)EnumFMTipoAfiliado.Beneficiario)
                    {
                        fechaDesafiliacion = fechaHosvital.AddDays(30);
                    }
                }

                // The overrides from here on run in order, and a later match overwrites the type
                // set by an earlier one. A queried affiliation type other than Cotizante,
                // EstudianteDependienteSup or BeneficiarioPensionado gives 22, which then needs a
                // NUEVOCODTIPOAFILIADO. AffiliationTypeCode must be numeric text.
                if (respuestaConsulta != null && Convert.ToDecimal(respuestaConsulta.AffiliationTypeCode) != (int)EnumFMTipoAfiliado.Cotizante && Convert.ToDecimal(respuestaConsulta.AffiliationTypeCode) != (int)EnumFMTipoAfiliado.EstudianteDependienteSup && Convert.ToDecimal(respuestaConsulta.AffiliationTypeCode) != (int)EnumFMTipoAfiliado.BeneficiarioPensionado)
                {
                    configuracionGalbedex.CODTIPONOVEDAD = 22;
                }

                // PENSCAUSALCTA/REINCDOC lists cancellation causes. A cause in that list, for a
                // person whose queried type is not 4 or 5, gives 22. A missing row yields {-1},
                // which a non-negative cause does not match.
                string? causalCacelacion = Motor.LeerEscalar($"SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = {Motor.Sql.Cadena("PENSCAUSALCTA")} AND CODENTRADA = {Motor.Sql.Cadena("REINCDOC")}", "-1").ToString();
                decimal[]? valorescausalCancelacion = causalCacelacion.Split(',').Select(decimal.Parse).ToArray();

                //Validacion de tipo de novedad en consulta y en datos
                if (respuestaConsulta != null && !valoresCausalRetiro.Contains(Convert.ToDecimal(respuestaConsulta.AffiliationTypeCode)) && valorescausalCancelacion.Contains(causalRetiro))
                {
                    configuracionGalbedex.CODTIPONOVEDAD = 22;
                }

                // A queried cotizante with StatusCode "2" or "3" whose local row has ACTIVO "0"
                // gets type 6, the code the existing comment further down names Reingreso.
                if (respuestaConsulta != null && afiliadoActual != null && Convert.ToDecimal(respuestaConsulta.AffiliationTypeCode) == (int)EnumFMTipoAfiliado.Cotizante && (respuestaConsulta.StatusCode == "2" || respuestaConsulta.StatusCode == "3") && afiliadoActual.ACTIVO == "0")
                {
                    configuracionGalbedex.CODTIPONOVEDAD = 6;
                }

                //  Determinar estado para retiros
                if (afiliadoActual != null && respuestaConsulta != null && !estaActivoSecretaria && (respuestaConsulta.StatusCode == "2" || respuestaConsulta.StatusCode == "3") && afiliadoActual.ACTIVO == "0" && vinculacion.CODVINCULACIONESTADO == 2)
                {
                    // Gives the same result for any queried person with status "2" or "3", an
                    // inactive local row and bond state 2, provided the caller did not flag the
                    // person as active in the secretariat.
                    configuracionGalbedex.CODTIPONOVEDAD = 6;
                }

                //  Cambios de radicacion de nomina se acepta sino a estado inactivo
                if (esRetiro & estaActivoSecretaria && vinculacion.CODVINCULACIONESTADO == 1)
                {
                    // A retirement of someone flagged active in the secretariat, on a bond in
                    // state 1, is turned into a 22 instead.
                    configuracionGalbedex.CODTIPONOVEDAD = 22;
                }

                // For pensioners on a level in the fixed list: not found gives 1, and found with
                // status "2" or "3" gives 6. Found with status "1" as Beneficiario gives 22. Any
                // other case keeps the type chosen so far.
                if (respuestaConsulta == null && pensionado != null && valoresCvlTempSoyPenNoAplicaReService.Contains(vinculacionDet.CODNIVELCONTRATACION))
                    configuracionGalbedex.CODTIPONOVEDAD = 1;
                else if (respuestaConsulta != null && pensionado != null && (respuestaConsulta.StatusCode == "2" || respuestaConsulta.StatusCode == "3") && valoresCvlTempSoyPenNoAplicaReService.Contains(vinculacionDet.CODNIVELCONTRATACION))
                    configuracionGalbedex.CODTIPONOVEDAD = 6;
                else
                {
                    if (pensionado != null && respuestaConsulta != null && Convert.ToDecimal(respuestaConsulta.AffiliationTypeCode) == (int)EnumFMTipoAfiliado.Beneficiario && respuestaConsulta.StatusCode == "1" && valoresCvlTempSoyPenNoAplicaReService.Contains(vinculacionDet.CODNIVELCONTRATACION))
                        configuracionGalbedex.CODTIPONOVEDAD = 22;
                }

                // Cambios de radicacion Alimentación pensionado que pierde EAS
                if (respuestaConsulta == null && pensionado != null && novedadPlanta.CodSituacionLaboral == 7 && novedadPlanta.CodVinculacionNovedad == 3 && vinculacionDet.TIPOREG == 2)
                {
                    // A pensioner not found by the query, with situation 7, bond novelty 3 and
                    // detail TIPOREG 2, is dropped without writing anything.
                    return;
                }

                //Reporar Docentes en elección popular
                if (respuestaConsulta == null && valoresCvlTempSoyPen.Contains(vinculacionDet.CODNIVELCONTRATACION) && pensionado != null)
                    configuracionGalbedex.CODTIPONOVEDAD = 1;
                else if (respuestaConsulta != null && (respuestaConsulta.StatusCode == "2" || respuestaConsulta.StatusCode == "3") && valoresCvlTempSoyPen.Contains(vinculacionDet.CODNIVELCONTRATACION) && pensionado != null)
                    configuracionGalbedex.CODTIPONOVEDAD = 6;
            }



            //Obtener la entidad a la cual se le va a realizar la novedad
            decimal entidadHosvital = Convert.ToDecimal(Motor.LeerEscalar("SELECT CODENTIDAD FROM ENTIDAD_TH WHERE CODCONEXION = " + Motor.Sql.Cadena(Motor.Certificado.Entidad), 0));
            //Determino que la entidad esta
            if (entidadHosvital == 0)
                throw new ApplicationException("No se encuentra la entidad. Consulte con su proveedor");

            // A bond flagged CONTINUIDAD 'S' is reported as type 5 in both paths. This overrides
            // everything chosen above, including the rule-table result.
            if (vinculacion.CONTINUIDAD == 'S')
                configuracionGalbedex.CODTIPONOVEDAD = 5;


            //Causales de retiro para actualizar los datos de la entidad en secretaria
            string? causalesVinculacionProtegida = Motor.LeerEscalar($"SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = {Motor.Sql.Cadena("CAUSALESVINPROT")} AND CODENTRADA = {Motor.Sql.Cadena("CAUSAL")}", "-1").ToString();
            // CAUSALESVINPROT/CAUSAL lists the causes that grant labor protection. The "-1"
            // default is ruled out by the first-element test that follows.
            decimal[]? valoresCausalesVincProtegida = causalesVinculacionProtegida.Split(',').Select(decimal.Parse).ToArray();
            bool esCausalProt = false;
            // esCausalProt travels with the affiliate update and gates the protection-days step
            // inside the transaction.
            if (valoresCausalesVincProtegida[0] != -1 && valoresCausalesVincProtegida.Contains(causalRetiro))
            {
                esCausalProt = true;
            }

            string descripcionMotor = _aliasNumeroDetPrc.Homologar("HOSTIPDOC", causalRetiro.ToString());


            // The novelty starts in state 99 (10 for a future retirement, set below). The employee
            // is the applicant and, unless a causante was found, also the reference person.
            // CODSOLICITANTE parses NUMDOCUMENTO as a decimal, so a non-numeric document throws
            // here. SOLICITANTE joins trimmed names: "A", null, "B", "C" gives "A B C".
            Novedad_MFM novedad = new Novedad_MFM()
            {
                CODTIPONOVEDAD = configuracionGalbedex.CODTIPONOVEDAD,
                CODENTIDAD = entidadHosvital,
                FECHASOLICITUD = DateTime.Now,
                CODESTADONOVEDAD = 99,
                CODSOLICITANTE = decimal.Parse(empleado.NUMDOCUMENTO),
                SOLICITANTE = ((empleado.NOMBRE1.Trim() + " " + empleado.NOMBRE2).Trim() + " " + (empleado.APELLIDO1.Trim() + " " + empleado.APELLIDO2).Trim()).Trim(),
                CODESTADOTRAMITE = 1,
                CODTIPOSOLICITANTE = 1,
                CODTIPODOCUMENTO = empleado.CODTIPODOCUMENTO,
                NUMERODOCUMENTO = empleado.NUMDOCUMENTO,
                CODTIPODOCUMENTOREF = vinculado != null ? vinculado.CODTIPODOCUMENTO : empleado.CODTIPODOCUMENTO,
                NUMERODOCUMENTOREF = vinculado != null ? vinculado.NUMDOCUMENTO : empleado.NUMDOCUMENTO,
                CODPARENTESCO = pensionado?.CODPARENTESCO,
                TELEFONO = empleado.TELEFONO,
                CELULAR = empleado.MOVIL,
                DIRECCION = empleado.DIRECCION,
                GRUPOSANGUINEO = empleado.GRUPOSANGUINEO,
                CODCIUDADRESIDENCIA = empleado.CODCIUDADRESIDENCIA,
                EMAIL = empleado.EMAIL,
                NOMBRE1 = empleado.NOMBRE1,
                NOMBRE2 = empleado.NOMBRE2,
                APELLIDO1 = empleado.APELLIDO1,
                APELLIDO2 = empleado.APELLIDO2,
                CODESTADOCIVIL = empleado.CODESTADOCIVIL,
                CODSEXO = empleado.SEXO,
                CODTIPODISCAPACIDAD = empleado.CODTIPODISCAPACIDAD,
                CODGRADODISCAPACIDAD = null,
                FALLOJUDICIAL = "N",
                CODEMPLEADO = novedadPlanta.CodEmpleado,
                FECHANACIMIENTO = empleado.FECHANACIMIENTO,
                CODCIUDADNACIMIENTO = empleado.CODCIUDADNACIMIENTO,
                FECHAFALLO = null,
                CODTIPOAFILIADO = respuestaConsulta != null ? Convert.ToDecimal(respuestaConsulta.AffiliationTypeCode) : (int)EnumFMTipoAfiliado.Cotizante
            };

            //Actualizar Tipo Afiliado, 71- Hosvital
            if (respuestaConsulta != null && pensionado != null && valoresCvlTempSoyPen.Contains(vinculacionDet.CODNIVELCONTRATACION) && vinculacion.CODVINCULACIONCATEGORIA == 2 && configuracionGalbedex.CODTIPONOVEDAD == 22 && novedadPlanta.CodSituacionLaboral == 1 && novedadPlanta.CodVinculacionNovedad == 1 && vinculacionDet.TIPOREG == 4)
            {
                // A pensioner in category 2 on a PENCODVINCATBEN level, with type 22, situation 1,
                // bond novelty 1 and TIPOREG 4, moves to affiliate type 5. The next block does the
                // same for category 1 on PENCODVINCAT levels, with type 4.
                novedad.NUEVOCODTIPOAFILIADO = 5;
            }

            if (respuestaConsulta != null && pensionado != null && arrayValoresCodNivelContratacion.Contains(vinculacionDet.CODNIVELCONTRATACION) && vinculacion.CODVINCULACIONCATEGORIA == 1 && configuracionGalbedex.CODTIPONOVEDAD == 22 && novedadPlanta.CodSituacionLaboral == 1 && novedadPlanta.CodVinculacionNovedad == 1 && vinculacionDet.TIPOREG == 4)
            {
                novedad.NUEVOCODTIPOAFILIADO = 4;
            }

            //Actualizar Tipo Afiliado
            if (respuestaConsulta == null && afiliadoActual == null && pensionado != null && pensionado.CODPENSIONADOTIPO == 2 && configuracionGalbedex.CODTIPONOVEDAD == 1)
            {
                // A type-2 pensioner unknown both to the service and locally, entering with type
                // 1, is recorded as affiliate type 5 instead of the Cotizante default.
                novedad.CODTIPOAFILIADO = 5;
            }
            // For people with no pensioner record and type 22, the new type follows the current
            // one: 1 becomes 2 and 4 becomes 1. A pension found in the other schema then forces 4,
            // because that check runs last.
            if (configuracionGalbedex.CODTIPONOVEDAD == 22 && pensionado == null && novedad.CODTIPOAFILIADO == 1)
            {
                novedad.NUEVOCODTIPOAFILIADO = 2;

            }
            if (configuracionGalbedex.CODTIPONOVEDAD == 22 && pensionado == null && novedad.CODTIPOAFILIADO == 4)
            {
                novedad.NUEVOCODTIPOAFILIADO = 1;
            }
            if (configuracionGalbedex.CODTIPONOVEDAD == 22 && pensionado == null && existeEnPensionadoConPension == true)
            {
                novedad.NUEVOCODTIPOAFILIADO = 4;
            }

            //Actualizar la fecha efectiva de retiro
            if (esRetiro && novedadPlanta.FechaIni >= DateTime.Now)
            {
                // A retirement dated now or later is stored in state 10 with its effective date.
                // Because the service step requires FechaIni not after the current time, such a
                // novelty is inserted but not sent.
                novedad.FECHAEFECTIVARETIRO = novedadPlanta.FechaIni;
                novedad.CODESTADONOVEDAD = 10;
            }

            // Types 1 and 8 set the affiliation date. The affiliate built below falls back to
            // FechaIni when no date is set, so its FECHAAFILIACION is the plant date in either
            // case.
            if (configuracionGalbedex.CODTIPONOVEDAD == 1 || configuracionGalbedex.CODTIPONOVEDAD == 8)
                novedad.FECHAAFILIACION = novedadPlanta.FechaIni;

            //2- Retiro 19- Desafiliacion pensionado 20- Retiro con pensión y salud por nómina
            if (configuracionGalbedex.CODTIPONOVEDAD == 2 || configuracionGalbedex.CODTIPONOVEDAD == 19 || configuracionGalbedex.CODTIPONOVEDAD == 20)
                novedad.FECHADESAFILIACION = novedadPlanta.FechaIni;

            //6-Reingreso, 17-Reintegro
            if (configuracionGalbedex.CODTIPONOVEDAD == 6 || configuracionGalbedex.CODTIPONOVEDAD == 17)
                novedad.FECHAAFILIACION = novedadPlanta.FechaIni;

            // A type 22 without a resolved new affiliate type stops here, before anything is
            // written, because the affiliate row reads NUEVOCODTIPOAFILIADO.Value.
            if (novedad.CODTIPONOVEDAD == 22 && novedad.NUEVOCODTIPOAFILIADO == null)
            {
                throw new ApplicationException("Para cambio tipo afiliación no se puede definir el nuevo codigo de tipo afiliado");
            }

            //  Actualizar tabla del afiliado
            Afiliado_MFM afiliado = new Afiliado_MFM
            {
                CODTIPOAFILIADO = novedad.CODTIPONOVEDAD == 22 ? novedad.NUEVOCODTIPOAFILIADO.Value : novedad.CODTIPOAFILIADO.Value,
                CODTIPODOCUMENTO = novedad.CODTIPODOCUMENTO,
                NUMERODOCUMENTO = novedad.NUMERODOCUMENTO,
                ACTIVO = "1",
                FECHANACIMIENTO = novedad.FECHANACIMIENTO,
                CODCIUDADNACIMIENTO = novedad.CODCIUDADNACIMIENTO,
                CODPARENTESCO = novedad.CODPARENTESCO,
                TELEFONO = novedad.TELEFONO,
                CELULAR = novedad.CELULAR,
                DIRECCION = novedad.DIRECCION,
                GRUPOSANGUINEO = novedad.GRUPOSANGUINEO,
                CODCIUDADRESIDENCIA = novedad.CODCIUDADRESIDENCIA,
                EMAIL = novedad.EMAIL,
                NOMBRE1 = novedad.NOMBRE1,
                NOMBRE2 = novedad.NOMBRE2,
                APELLIDO1 = novedad.APELLIDO1,
                APELLIDO2 = novedad.APELLIDO2,
                CODESTADOCIVIL = novedad.CODESTADOCIVIL,
                CODSEXO = novedad.CODSEXO,
                CODTIPODISCAPACIDAD = novedad.CODTIPODISCAPACIDAD,
                CODGRADODISCAPACIDAD = novedad.CODGRADODISCAPACIDAD,
                FECHAAFILIACION = novedad.FECHAAFILIACION == null ? novedadPlanta.FechaIni : novedad.FECHAAFILIACION,
                FECHADESAFILIACION = novedad.FECHADESAFILIACION,
                CODENTIDAD = entidadHosvital
            };

            // On a type change, the previous type and the time of the change are kept on the
            // affiliate row.
            if (novedad.CODTIPONOVEDAD == 22)
            {
                afiliado.CODTIPOAFILIADOANT = (decimal)novedad.CODTIPOAFILIADO!;
                afiliado.FECHACAMBIOTIPOAFI = DateTime.Now;
            }

            // Protection applies to a type-2 novelty with a protected cause. It runs from FechaIni
            // plus 1 to FechaIni plus 91, so a plant date of day 10 gives days 11 to 101. Any
            // other novelty clears the flag and both dates.
            if (valoresCausalesVincProtegida.Contains(causalRetiro) && novedad.CODTIPONOVEDAD == 2)
            {
                afiliado.ESPROTECCIONLABORAL = "S";
                afiliado.FECHAINIPROTECCIONLAB = novedadPlanta.FechaIni.AddDays(1);
                afiliado.FECHAFINPROTECCIONLAB = novedadPlanta.FechaIni.AddDays(91);
            }
            else
            {
                afiliado.ESPROTECCIONLABORAL = "N";
                afiliado.FECHAINIPROTECCIONLAB = null;
                afiliado.FECHAFINPROTECCIONLAB = null;
            }

            // The grade comes from the latest bond detail and the possession date from the bond.
            // The retirement date is FechaIni for retirements and the bond's RETIROFECHA
            // otherwise.
            datosHosvital.ESCALAFON = vinculacionDet.GRADO;
            datosHosvital.POSESIONFECHA = vinculacion.POSESIONFECHA;
            datosHosvital.CAUSARETIRO = causalRetiro.ToString();
            datosHosvital.FECHARETIRO = esRetiro ? novedadPlanta.FechaIni : vinculacion.RETIROFECHA;
            // A Retiro novelty left without any retirement date falls back to the current time.
            if (datosHosvital.FECHARETIRO == null && novedad.CODTIPONOVEDAD == (int)EnumFMTipoNovedad.Retiro)
                datosHosvital.FECHARETIRO = DateTime.Now;

            //Obtener el string de conexion a la entidad
            var motorHosvital = UtilHGPrc.ObtenerMotor(Motor, entidadHosvital, true);

            // Bundles the affiliate with the novelty type, the protection flag and the query
            // answer for the version-2 multi-insert path. Version 1 passes the same values to
            // novedadBD.EditarAfiliado directly.
            ClaseAfiliacionMultiplataforma<Afiliado_MFM> parametrosMP = new ClaseAfiliacionMultiplataforma<Afiliado_MFM>()
            {
                Modelo = afiliado,
                codTipoNovedad = configuracionGalbedex.CODTIPONOVEDAD,
                esCausalProt = esCausalProt,
                respuestaConsultaAfiliado = respuestaConsulta
            };

            //Insertar novedad y actualizar afiliado
            using (var novedadBD = new NovedadBD(motorHosvital))
            {
                try
                {
                    // The novelty insert, the protection and affiliate edits made through
                    // novedadBD, and the service response update share this transaction on the
                    // entity Motor.
                    novedadBD.IniciarTransaccion();
                    // The insert runs before the service call, which keys its logs and response
                    // update on novedad.CODNOVEDAD.
                    novedadBD.Insertar(novedad, null);

                    // Set to true when the send failed or was not accepted, and then the
                    // transaction is rolled back quietly. A rejected record throws instead, and
                    // the catch below rolls back and rethrows.
                    bool continuarConErrorHosvital = false;

                    // When FechaIni is in the future or REPORTAAHOSVITAL is not exactly "S", the
                    // method stops after the insert: no affiliate edit, no service call, and the
                    // transaction is committed.
                    if (novedadPlanta.FechaIni <= DateTime.Now && configuracionGalbedex.REPORTAAHOSVITAL == "S")
                    {
                        bool existePensionado = false;
                        if (pensionado != null)
                        {
                            existePensionado = true;
                        }
                        // CAUSALFALLECIMIENTO/C gives a cause that triggers the protection-days
                        // step on its own; 5 is used when the row is missing.
                        string? validacionCausalFallecimiento = Motor.LeerEscalar($"SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = {Motor.Sql.Cadena("CAUSALFALLECIMIENTO")} AND CODENTRADA = {Motor.Sql.Cadena("C")}", "5").ToString();

                        using (AfiliadoMAPrc afiliadoMAPrc = new AfiliadoMAPrc(motorHosvital))
                        {
                            //Actualización de los días de protección laboral  en caso de que el beneficiario cumpla las reglas
                            if ((esCausalProt && afiliadoActual != null && respuestaConsulta != null && configuracionGalbedex.CODTIPONOVEDAD == (decimal)EnumFMTipoNovedad.Retiro) || causalRetiro == Convert.ToDecimal(validacionCausalFallecimiento))
                            {
                                // The step runs for a protected-cause Retiro of a known affiliate
                                // found by the query, or for the CAUSALFALLECIMIENTO cause. The
                                // length is 30 days, or the DIASPROTLAB value (default 30) when a
                                // pensioner record exists.
                                string? diasProtLaboral = Motor.LeerEscalar($"SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = {Motor.Sql.Cadena("DIASPROTLAB")} AND CODENTRADA = {Motor.Sql.Cadena("S")}", "30").ToString();
                                int diasProt = 30;
                                if (existePensionado)
                                    diasProt = Convert.ToInt32(diasProtLaboral);
                                ClaseAfiliacionMultiplataforma<Afiliado_MFM> editarAfiliado = new ClaseAfiliacionMultiplataforma<Afiliado_MFM>()
                                {
                                    Modelo = afiliadoActual,
                                    codTipoNovedad = configuracionGalbedex.CODTIPONOVEDAD,
                                    esCausalProt = esCausalProt,
                                    respuestaConsultaAfiliado = respuestaConsulta,
                                    FechaIni = novedadPlanta.FechaIni.AddDays(1),
                                    CantDiasProtPensionado = diasProt
                                };

                                // Version 2 routes the step through AfiliadoTFMMultiinsercion with
                                // ProteccionLaboralBeneficiariosMP under FMBEN_PROTLABBEN. Other
                                // versions call novedadBD within the open transaction with a fixed
                                // 30 days.
                                if (Motor.LeerConfiguracion2EF("ACTCONFHOS_VERSION", "1") != "2")
                                    novedadBD.ProteccionLaboralBeneficiarios(afiliadoActual, novedadPlanta.FechaIni.AddDays(1), 30);
                                else
                                    afiliadoMAPrc.AfiliadoTFMMultiinsercion<Afiliado_MFM>(motorHosvital, ProteccionLaboralBeneficiariosMP, editarAfiliado, ClienteHttp.MetodosHttpEnum.Post, "FMBEN_PROTLABBEN");


                                if (causalRetiro.Equals(5))
                                {
                                    datosHosvital.NUEVOTIPOAFILIACION = "6";
                                }
                            }

                            // Version 2 also sends the affiliate update through the multi-insert
                            // helper (EditarAfiliado, FMBEN_EDITARAFILIADO). Other versions run it
                            // on novedadBD after the helper is disposed.
                            if (Motor.LeerConfiguracion2EF("ACTCONFHOS_VERSION", "1") == "2")
                                afiliadoMAPrc.AfiliadoTFMMultiinsercion<Afiliado_MFM>(motorHosvital, EditarAfiliado, parametrosMP, ClienteHttp.MetodosHttpEnum.Post, "FMBEN_EDITARAFILIADO");
                        }

                        if (Motor.LeerConfiguracion2EF("ACTCONFHOS_VERSION", "1") != "2")
                            novedadBD.EditarAfiliado(afiliado, configuracionGalbedex.CODTIPONOVEDAD, esCausalProt, respuestaConsulta);

                        // Blocks on the send; its boolean result chooses between rollback and
                        // commit just below.
                        Task.Run(async () =>
                        {
                            continuarConErrorHosvital = await InteroperabilidadNovedad(novedad, afiliado, empleado, datosHosvital, novedadPlanta, novedadBD);
                        }).GetAwaiter().GetResult();
                    }

                    if (continuarConErrorHosvital)
                        novedadBD.CancelarTransaccion();
                    else
                        novedadBD.ConfirmarTransaccion();
                }
                catch
                {
                    // Any exception, including the one raised for a record the service rejected,
                    // undoes the transaction and is rethrown unchanged.
                    novedadBD.CancelarTransaccion();
                    throw;
                }
            };
        }

        /// <summary>
        /// Sends a freshly built novelty according to its EnumFMTipoNovedad and returns true when
        /// the caller should roll back. A failed call or an unsuccessful reply records a pending
        /// entry with TIPOPENDIENTE "ERR". A reply with Status false throws, and so does a type
        /// that sends nothing. novedadPlanta is read in the pending-entry paths, so callers must
        /// pass it.
        /// </summary>
        private async Task<bool> InteroperabilidadNovedad(Novedad_MFM novedad, Afiliado_MFM afiliado, Empleado_MPP empleado, DatosHosvital datosHosvital = null, NovedadPlanta novedadPlanta = null, NovedadBD? novedadBDLocal = null)
        {
            string hosvitalUrlLogin;
            string hosvitalUriLogin;
            string hosvitalUrl;
            string hosvitalUriAfiliacionMasiva;
            string hosvitalUriBeneficiarioNovedad;
            string hosvitalUriRetiroReintegro;
            string hosvitalUriTrasladoIPS;
            string hosvitalUriCambioTipoAfiliacion;
            CredencialesHosvital credencialesHosvital;
            PollyConfig pollyConfig;

            // An absent key does not fail here, since AppSettings returns null for it and
            // Convert.ToInt32(null) gives 0. Only a malformed number raises the wrapped exception.
            try
            {
                //Valores desde config
                hosvitalUrlLogin = ConfigurationManager.AppSettings["HosvitalUrlLogin"];
                hosvitalUriLogin = ConfigurationManager.AppSettings["HosvitalUriLogin"];
                hosvitalUrl = ConfigurationManager.AppSettings["HosvitalUrl"];
                hosvitalUriAfiliacionMasiva = ConfigurationManager.AppSettings["HosvitalUriAfiliacionMasiva"];
                hosvitalUriBeneficiarioNovedad = ConfigurationManager.AppSettings["HosvitalUriActualizacionDatos"];
                hosvitalUriRetiroReintegro = ConfigurationManager.AppSettings["HosvitalUriRetiroReintegro"];
                hosvitalUriTrasladoIPS = ConfigurationManager.AppSettings["HosvitalUriTrasladoIPS"];
                hosvitalUriCambioTipoAfiliacion = ConfigurationManager.AppSettings["HosvitalUriCambioTipoAfiliacion"];

                credencialesHosvital = new CredencialesHosvital()
                {
                    AppId = ConfigurationManager.AppSettings["HosvitalAppId"],
                    SecretId = ConfigurationManager.AppSettings["HosvitalSecretId"]
                };

                // Retry count and wait time handed to every HTTP client created in this method.
                pollyConfig = new PollyConfig()
                {
                    IntentosMaximos = Convert.ToInt32(ConfigurationManager.AppSettings["IntentosMaximos"]),
                    TiempoEspera = Convert.ToInt32(ConfigurationManager.AppSettings["TiempoEsperaPolly"])
                };
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error configurando el llamado a servicios GALBEDEX. " + ex.Message);
            }


            //Variables de control
            bool ejecutoAPI = false;
            // Default reply kept when no case sends anything; ejecutoAPI then stays false and the
            // method throws.
            RespuestaCliente<object> respuestaSolicitud = new RespuestaCliente<object>();
            // The stored decimal type is cast to the enum, and a value with no matching case falls
            // through the switch.
            EnumFMTipoNovedad tipoNovedad = (EnumFMTipoNovedad)novedad.CODTIPONOVEDAD;

            var clienteAutenticacion = new ClienteHttpAutenticacion(hosvitalUrlLogin, pollyConfig);
            // Login runs outside the try below, so a login failure propagates to
            // ProcesarNovedadPlanta, which rolls back without a pending entry.
            ClienteHttp.RespuestaCliente<string> iniciarSesion = await clienteAutenticacion.IniciarSesion(credencialesHosvital, hosvitalUriLogin);

            Dictionary<string, string> parametros = new Dictionary<string, string>
            {
                { "AuthToken", iniciarSesion.Result }
            };

            // The request builders take Novedad_M, so the novelty is copied and enriched with
            // grade and possession date. datosHosvital is dereferenced here and must be supplied.
            Novedad_M novedadCotizante = ObtenerNovedadCotizante(novedad);

            novedadCotizante.ESCALAFON = datosHosvital.ESCALAFON;
            novedadCotizante.POSESIONFECHA = datosHosvital.POSESIONFECHA;

            bool continuarConErrorHosvital = false;

            try
            {
                // Each supported case builds its request, calls its endpoint, sets ejecutoAPI and
                // logs the request and response JSON under the novelty code.
                switch (tipoNovedad)
                {
                    case EnumFMTipoNovedad.Vinculacion:
                    case EnumFMTipoNovedad.VinculacionRegistraduria:
                        // Vinculacion and VinculacionRegistraduria both use the bulk-affiliation
                        // endpoint with empty employment data (String.Empty and 0).
                        ClienteHosvitalAfiliacionMasiva clienteAfiliacion = new ClienteHosvitalAfiliacionMasiva(hosvitalUrl, pollyConfig);
                        InformacionAfiliacion afiliacionBeneficiario = InformacionAfiliacion.InstanciarInformacionAfiliacion();
                        afiliacionBeneficiario.AffiliateData = InformacionAfiliacion.AgregarAffiliateData(novedadCotizante, _aliasNumeroDetPrc);
                        afiliacionBeneficiario.PersonData = InformacionAfiliacion.AgregarPersonData(novedadCotizante, _aliasNumeroDetPrc);
                        afiliacionBeneficiario.FilingData = InformacionAfiliacion.AgregarFilingData();
                        afiliacionBeneficiario.EmploymentRelationshipData = InformacionAfiliacion.AgregarEmploymentRelationshipData(String.Empty, 0);

                        respuestaSolicitud = await clienteAfiliacion.AfiliacionMasiva(afiliacionBeneficiario, hosvitalUriAfiliacionMasiva, parametros);
                        ejecutoAPI = true;

                        var jsonReqAfiliacion = Newtonsoft.Json.JsonConvert.SerializeObject(afiliacionBeneficiario);
                        var jsonRespAfiliacion = Newtonsoft.Json.JsonConvert.SerializeObject(respuestaSolicitud);
                        // int.Parse of CODNOVEDAD.ToString() requires an integral code within int
                        // range. A code with fraction digits or above int.MaxValue throws, and the
                        // catch below turns that into a pending entry.
                        var logServiceAfiliacion = _logHosvitalDB.LogService(int.Parse(novedad.CODNOVEDAD.ToString()), jsonReqAfiliacion, jsonRespAfiliacion);
                        _logHosvitalDB.GuardarLog(logServiceAfiliacion);

                        break;
                    case EnumFMTipoNovedad.Actualizacion:
                        ClienteHosvitalActualizarDatos clienteBeneficiarioNovedad = new ClienteHosvitalActualizarDatos(hosvitalUrl, pollyConfig);
                        // Data updates carry the affiliate type of the row built by the caller,
                        // the employee's LIBRETACLASE and the datosHosvital values.
                        var beneficiarioNovedad = ActualizarDatosBasicos.AgregarBeneficiarioNovedad(novedadCotizante, afiliado.CODTIPOAFILIADO, empleado.LIBRETACLASE, _aliasNumeroDetPrc, datosHosvital);

                        respuestaSolicitud = await clienteBeneficiarioNovedad.ActualizarDatosBasicos(beneficiarioNovedad, hosvitalUriBeneficiarioNovedad, parametros);
                        ejecutoAPI = true;
                        var jsonReqbeneficiarioNovedad = Newtonsoft.Json.JsonConvert.SerializeObject(beneficiarioNovedad);
                        var jsonRespbeneficiarioNovedad = Newtonsoft.Json.JsonConvert.SerializeObject(respuestaSolicitud);
                        var logServicebeneficiarioNovedad = _logHosvitalDB.LogService(int.Parse(novedad.CODNOVEDAD.ToString()), jsonReqbeneficiarioNovedad, jsonRespbeneficiarioNovedad);
                        _logHosvitalDB.GuardarLog(logServicebeneficiarioNovedad);
                        break;
                    case EnumFMTipoNovedad.Retiro:
                    case EnumFMTipoNovedad.Reintegro:
                    case EnumFMTipoNovedad.ReintegroRegistraduria:
                        ClienteHosvitalRetiroReintegro clienteRetiroReintegro = new ClienteHosvitalRetiroReintegro(hosvitalUrl, pollyConfig);
                        // Retiro and both Reintegro variants share one endpoint. The novelty type
                        // code and the retirement cause are passed to the builder as text.
                        var retiroReintegro = NovedadRetiroReintegro.AgregarRetiroReintegro(novedadCotizante, novedad.CODTIPONOVEDAD.ToString(), _aliasNumeroDetPrc, datosHosvital.CAUSARETIRO, datosHosvital);

                        respuestaSolicitud = await clienteRetiroReintegro.NovedadRetiroReintegro(retiroReintegro, hosvitalUriRetiroReintegro, parametros);
                        ejecutoAPI = true;

                        var jsonReqretiroReintegro = Newtonsoft.Json.JsonConvert.SerializeObject(retiroReintegro);
                        var jsonRespretiroReintegro = Newtonsoft.Json.JsonConvert.SerializeObject(respuestaSolicitud);
                        var logServiceretiroReintegro = _logHosvitalDB.LogService(int.Parse(novedad.CODNOVEDAD.ToString()), jsonReqretiroReintegro, jsonRespretiroReintegro);
                        _logHosvitalDB.GuardarLog(logServiceretiroReintegro);


                        var jsonReqbejsonReqretiroReintegroneficiarioNovedad = Newtonsoft.Json.JsonConvert.SerializeObject(retiroReintegro);
                        var jsonRespjsonRespretiroReintegrobeneficiarioNovedad = Newtonsoft.Json.JsonConvert.SerializeObject(respuestaSolicitud);
                        var logServicejsonReqretiroReintegrobeneficiarioNovedad = _logHosvitalDB.LogService(int.Parse(novedad.CODNOVEDAD.ToString()), jsonReqbejsonReqretiroReintegroneficiarioNovedad, jsonRespjsonRespretiroReintegrobeneficiarioNovedad);
                        _logHosvitalDB.GuardarLog(logServicejsonReqretiroReintegrobeneficiarioNovedad);


                        break;
                    case EnumFMTipoNovedad.TrasladoIPS:
                        ClienteHosvitalTrasladoIPS clienteTrasladoIPS = new ClienteHosvitalTrasladoIPS(hosvitalUrl, pollyConfig);
                        // The IPS transfer takes the affiliate type of the row built by the
                        // caller.
                        var trasladoIPSBeneficiario = TrasladoIPS.AgregarTrasladoIPS(novedadCotizante, afiliado.CODTIPOAFILIADO, _aliasNumeroDetPrc);

                        respuestaSolicitud = await clienteTrasladoIPS.NovedadTrasladoIPS(trasladoIPSBeneficiario, hosvitalUriTrasladoIPS, parametros);
                        ejecutoAPI = true;

                        var jsonReqtrasladoIPSBeneficiario = Newtonsoft.Json.JsonConvert.SerializeObject(trasladoIPSBeneficiario);
                        var jsonResptrasladoIPSBeneficiario = Newtonsoft.Json.JsonConvert.SerializeObject(respuestaSolicitud);
                        var logServicetrasladoIPSBeneficiario = _logHosvitalDB.LogService(int.Parse(novedad.CODNOVEDAD.ToString()), jsonReqtrasladoIPSBeneficiario, jsonResptrasladoIPSBeneficiario);
                        _logHosvitalDB.GuardarLog(logServicetrasladoIPSBeneficiario);

                        break;
                    case EnumFMTipoNovedad.Cambio_Tipo_Afiliacion:
                        ClienteHosvitalCambioTipoAfiliacion clienteCambioTipoAfiliacion = new ClienteHosvitalCambioTipoAfiliacion(hosvitalUrl, pollyConfig);
                        // The change carries the current type and the new one, with 0 when
                        // NUEVOCODTIPOAFILIADO is null. CODTIPOAFILIADO must have a value for the
                        // cast.
                        var cambioTipoAfiliacion = CambioTipoAfiliacion.AgregarCambioTipoAfiliacion(novedadCotizante, (decimal)novedad.CODTIPOAFILIADO, _aliasNumeroDetPrc, novedad.NUEVOCODTIPOAFILIADO ?? 0);

                        respuestaSolicitud = await clienteCambioTipoAfiliacion.NovedadCambioTipoAfiliacion(cambioTipoAfiliacion, hosvitalUriCambioTipoAfiliacion, parametros);
                        ejecutoAPI = true;

                        var jsonReqCambioTipoAfiliacion = Newtonsoft.Json.JsonConvert.SerializeObject(cambioTipoAfiliacion);
                        var jsonRespCambioTipoAfiliacion = Newtonsoft.Json.JsonConvert.SerializeObject(respuestaSolicitud);
                        var logServiceCambioTipoAfiliacion = _logHosvitalDB.LogService(int.Parse(novedad.CODNOVEDAD.ToString()), jsonReqCambioTipoAfiliacion, jsonRespCambioTipoAfiliacion);
                        _logHosvitalDB.GuardarLog(logServiceCambioTipoAfiliacion);
                        break;
                    // These two types match a case but send nothing, so ejecutoAPI stays false and
                    // the "no service" exception follows.
                    case EnumFMTipoNovedad.CambioTipoDoc:
                        break;
                    case EnumFMTipoNovedad.ActualizaFallo:
                        break;
                }
            }
            catch (Exception ex)
            {
                // A failure while building, sending or logging is recorded as a pending entry in
                // state "I" with the plant data and the exception text. The entry is written
                // through a NovedadBD on the instance Motor, not through the caller's transaction.
                // ejecutoAPI is set so the "no service" check does not fire.
                using (NovedadBD novedadBD = new NovedadBD(Motor))
                {
                    var secuenciaNovPendiente = novedadBD.ObtenerConsecutivoNovPendiente();
                    NovPendienteHosvital_MFM modeloNovedad = new NovPendienteHosvital_MFM()
                    {
                        SECUENCIA = secuenciaNovPendiente,
                        CODEMPLEADO = novedadPlanta.CodEmpleado,
                        CODSITUACIONLABORAL = novedadPlanta.CodSituacionLaboral,
                        CODVINCULACIONNOVEDAD = novedadPlanta.CodVinculacionNovedad,
                        ESTADO = "I",
                        FECHACREACION = DateTime.Now,
                        FECHAINI = novedadPlanta.FechaIni,
                        NUMVINCULACION = novedadPlanta.NumVinculacion,
                        USUARIOCREACION = Motor.Certificado.Usuario,
                        TIPOPENDIENTE = "ERR"
                    };
                    modeloNovedad.ERROR = ex.Message;
                    novedadBD.GuardadNovedadPendienteHosvital(modeloNovedad);
                    ejecutoAPI = true;
                }
                continuarConErrorHosvital = true;
            }

            #region Validación de ejecución, consulta de respuestsa y mensajeria segura

            // Reached with ejecutoAPI false only for a type without a case, or for CambioTipoDoc
            // or ActualizaFallo.
            if (!ejecutoAPI)
                throw new ApplicationException("No existe un servicio de HOSVITAL que soporte este tipo de novedad");

            // A reply that succeeded without error carries a JSON list whose first item holds the
            // outcome. That item is stored on the novelty through novedadBDLocal (the caller's
            // transaction when given, otherwise _novedadBD) before Status is checked.
            if (respuestaSolicitud.IsSucessfull && !respuestaSolicitud.IsError)
            {
                if (novedadBDLocal == null)
                    novedadBDLocal = _novedadBD;

                List<RespuestaNovedad> resultado = Newtonsoft.Json.JsonConvert.DeserializeObject<List<RespuestaNovedad>>(respuestaSolicitud.Result.ToString());
                novedadBDLocal.ActualizarRespuestaHosvital(novedad.CODNOVEDAD, Newtonsoft.Json.JsonConvert.SerializeObject(resultado.FirstOrDefault()));

                // A false Status throws with the first error message, and ProcesarNovedadPlanta's
                // catch then rolls back.
                if (!resultado.FirstOrDefault().Status)
                    throw new ApplicationException("Error datos: " + resultado.FirstOrDefault().ErrorMessages.FirstOrDefault());

                //Enviar notificacion si fue ok el proceso afiliacion.
                if (novedad.CODTIPONOVEDAD == (int)EnumFMTipoNovedad.VinculacionRegistraduria
                    || novedad.CODTIPONOVEDAD == (int)EnumFMTipoNovedad.Vinculacion
                    || novedad.CODTIPONOVEDAD == (int)EnumFMTipoNovedad.Reintegro
                    || novedad.CODTIPONOVEDAD == 17)
                {
                    // Accepted Vinculacion, VinculacionRegistraduria, Reintegro and type-17
                    // novelties notify the employee, who is both sender and recipient, with a
                    // fixed message and the novelty screen path.
                    using (NotificacionPrc prcNotificacion = new NotificacionPrc(Motor))
                    {
                        string descripcion = "Ud ha sido afiliado al sistema de salud.";
                        string url = "/GALBEDEX/ProcesoNovedad/Filtro";
                        await prcNotificacion.NotificacionInsertar(novedad.CODEMPLEADO.Value, novedad.CODEMPLEADO.Value,
                            (int)EnumFMTipoNotificaion.NotificacionNovedad, (int)Entidades.Humano, descripcion, "NOVCOTNOT", url);
                    }
                }
            }
            else
            {
                // An unsuccessful reply records a pending entry with the service's error text,
                // unless the catch above already recorded one. In both cases the method returns
                // true.
                if (!continuarConErrorHosvital)
                {
                    using (NovedadBD novedadBD = new NovedadBD(Motor))
                    {
                        var secuenciaNovPendiente = novedadBD.ObtenerConsecutivoNovPendiente();
                        NovPendienteHosvital_MFM modeloNovedad = new NovPendienteHosvital_MFM()
                        {
                            SECUENCIA = secuenciaNovPendiente,
                            CODEMPLEADO = novedadPlanta.CodEmpleado,
                            CODSITUACIONLABORAL = novedadPlanta.CodSituacionLaboral,
                            CODVINCULACIONNOVEDAD = novedadPlanta.CodVinculacionNovedad,
                            ESTADO = "I",
                            FECHACREACION = DateTime.Now,
                            FECHAINI = novedadPlanta.FechaIni,
                            NUMVINCULACION = novedadPlanta.NumVinculacion,
                            USUARIOCREACION = Motor.Certificado.Usuario,
                            TIPOPENDIENTE = "ERR"
                        };
                        modeloNovedad.ERROR = respuestaSolicitud.ErrorMessage;
                        novedadBD.GuardadNovedadPendienteHosvital(modeloNovedad);
                    }
                }
                continuarConErrorHosvital = true;
            }
            #endregion

            return continuarConErrorHosvital;
        }

        /// <summary>
        /// Proceso de realizar novedad GALBEDEX
        /// </summary>
        /// <param name="novedad"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public async Task InteroperabilidadNovedad(Novedad_MFM novedad)
        {
            // Resends a stored novelty chosen by raw type codes: 101 goes to bulk affiliation,
            // Retiro or 104 to retirement, Reintegro or 105 to reintegration, 103 to transfer and
            // 106 to type change. There is no pending-entry fallback, so exceptions propagate. It
            // returns normally only when the record was accepted.
            string hosvitalUrlLogin;
            string hosvitalUriLogin;
            string hosvitalUrl;
            string hosvitalUriAfiliacionMasiva;
            string hosvitalUriRetiroReintegro;
            string hosvitalUriBeneficiarioNovedad;
            string hosvitalUriTrasladoIPS;
            string hosvitalUriCambioTipoAfiliacion;
            CredencialesHosvital credencialesHosvital;
            PollyConfig pollyConfig;

            #region Configurar valores para el tema de reintentos del llamado de la API

            try
            {
                //Valores desde config
                hosvitalUrlLogin = ConfigurationManager.AppSettings["HosvitalUrlLogin"];
                hosvitalUriLogin = ConfigurationManager.AppSettings["HosvitalUriLogin"];
                hosvitalUrl = ConfigurationManager.AppSettings["HosvitalUrl"];
                hosvitalUriAfiliacionMasiva = ConfigurationManager.AppSettings["HosvitalUriAfiliacionMasiva"];
                hosvitalUriBeneficiarioNovedad = ConfigurationManager.AppSettings["HosvitalUriBeneficiarioNovedad"];
                hosvitalUriRetiroReintegro = ConfigurationManager.AppSettings["HosvitalUriRetiroReintegro"];
                hosvitalUriTrasladoIPS = ConfigurationManager.AppSettings["HosvitalUriTrasladoIPS"];
                hosvitalUriCambioTipoAfiliacion = ConfigurationManager.AppSettings["HosvitalUriCambioTipoAfiliacion"];

                credencialesHosvital = new CredencialesHosvital()
                {
                    AppId = ConfigurationManager.AppSettings["HosvitalAppId"],
                    SecretId = ConfigurationManager.AppSettings["HosvitalSecretId"]
                };

                pollyConfig = new PollyConfig()
                {
                    IntentosMaximos = Convert.ToInt32(ConfigurationManager.AppSettings["IntentosMaximos"]),
                    TiempoEspera = Convert.ToInt32(ConfigurationManager.AppSettings["TiempoEsperaPolly"])
                };
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error configurando el llamado a servicios GALBEDEX. " + ex.Message);
            }
            #endregion

            #region Inicializar variables modelo para el proceso

            //Variables de control
            bool ejecutoAPI = false;
            RespuestaCliente<object> respuestaSolicitud = new RespuestaCliente<object>();

            var clienteAutenticacion = new ClienteHttpAutenticacion(hosvitalUrlLogin, pollyConfig);
            ClienteHttp.RespuestaCliente<string> iniciarSesion = await clienteAutenticacion.IniciarSesion(credencialesHosvital, hosvitalUriLogin);

            Dictionary<string, string> parametros = new Dictionary<string, string>
            {
                { "AuthToken", iniciarSesion.Result }
            };

            //Buscamos la afiliacion
            var afiliado = _afiliadoBD.CargarAfiliado(novedad.NUMERODOCUMENTO);

            #endregion

            #region Realizar selección de API dependiendo el tipo de novedad

            // A code with no case leaves ejecutoAPI false and ends in the "no service" exception.
            switch (novedad.CODTIPONOVEDAD)
            {
                case 101:
                    ClienteHosvitalAfiliacionMasiva clienteAfiliacion = new ClienteHosvitalAfiliacionMasiva(hosvitalUrl, pollyConfig);
                    InformacionAfiliacion afiliacionBeneficiario = InformacionAfiliacion.InstanciarInformacionAfiliacion();
                    afiliacionBeneficiario.AffiliateData = InformacionAfiliacion.AgregarAffiliateData(novedad, _aliasNumeroDetPrc);
                    afiliacionBeneficiario.PersonData = InformacionAfiliacion.AgregarPersonData(novedad, _aliasNumeroDetPrc);
                    afiliacionBeneficiario.FilingData = InformacionAfiliacion.AgregarFilingData();
                    afiliacionBeneficiario.EmploymentRelationshipData = InformacionAfiliacion.AgregarEmploymentRelationshipData(String.Empty, 0);

                    respuestaSolicitud = await clienteAfiliacion.AfiliacionMasiva(afiliacionBeneficiario, hosvitalUriAfiliacionMasiva, parametros);
                    ejecutoAPI = true;

                    var jsonReq = Newtonsoft.Json.JsonConvert.SerializeObject(afiliacionBeneficiario);
                    var jsonResp = Newtonsoft.Json.JsonConvert.SerializeObject(respuestaSolicitud);
                    var logService = _logHosvitalDB.LogService(int.Parse(novedad.CODNOVEDAD.ToString()), jsonReq, jsonResp);
                    _logHosvitalDB.GuardarLog(logService);

                    break;
                case (int)EnumFMTipoNovedad.Retiro:
                case 104:
                    ClienteHosvitalRetiroReintegro clienteRetiroReintegro = new ClienteHosvitalRetiroReintegro(hosvitalUrl, pollyConfig);
                    // Both retirement codes pass the enum name "Retiro" as the operation text; the
                    // reintegration codes below pass "Reintegro".
                    var retiroReintegro = NovedadRetiroReintegro.AgregarRetiroReintegro(novedad, EnumFMTipoNovedad.Retiro.ToString(), _aliasNumeroDetPrc);

                    respuestaSolicitud = await clienteRetiroReintegro.NovedadRetiroReintegro(retiroReintegro, hosvitalUriRetiroReintegro, parametros);
                    ejecutoAPI = true;

                    jsonReq = Newtonsoft.Json.JsonConvert.SerializeObject(retiroReintegro);
                    jsonResp = Newtonsoft.Json.JsonConvert.SerializeObject(respuestaSolicitud);
                    logService = _logHosvitalDB.LogService(int.Parse(novedad.CODNOVEDAD.ToString()), jsonReq, jsonResp);
                    _logHosvitalDB.GuardarLog(logService);
                    break;
                case (int)EnumFMTipoNovedad.Reintegro:
                case 105:
                    ClienteHosvitalRetiroReintegro clienteReintegro = new ClienteHosvitalRetiroReintegro(hosvitalUrl, pollyConfig);
                    var reintegro = NovedadRetiroReintegro.AgregarRetiroReintegro(novedad, EnumFMTipoNovedad.Reintegro.ToString(), _aliasNumeroDetPrc);

                    respuestaSolicitud = await clienteReintegro.NovedadRetiroReintegro(reintegro, hosvitalUriRetiroReintegro, parametros);
                    ejecutoAPI = true;

                    jsonReq = Newtonsoft.Json.JsonConvert.SerializeObject(reintegro);
                    jsonResp = Newtonsoft.Json.JsonConvert.SerializeObject(respuestaSolicitud);
                    logService = _logHosvitalDB.LogService(int.Parse(novedad.CODNOVEDAD.ToString()), jsonReq, jsonResp);
                    _logHosvitalDB.GuardarLog(logService);
                    break;
                case 103:
                    ClienteHosvitalTrasladoIPS clienteTraslado = new ClienteHosvitalTrasladoIPS(hosvitalUrl, pollyConfig);
                    // Code 103 reads CODTIPOAFILIADO from the CargarAfiliado result, so an
                    // affiliate row must exist for that document number.
                    var traslado = TrasladoIPS.AgregarTrasladoIPS(novedad, afiliado.CODTIPOAFILIADO, _aliasNumeroDetPrc);

                    respuestaSolicitud = await clienteTraslado.NovedadTrasladoIPS(traslado, hosvitalUriTrasladoIPS, parametros);
                    ejecutoAPI = true;

                    jsonReq = Newtonsoft.Json.JsonConvert.SerializeObject(traslado);
                    jsonResp = Newtonsoft.Json.JsonConvert.SerializeObject(respuestaSolicitud);
                    logService = _logHosvitalDB.LogService(int.Parse(novedad.CODNOVEDAD.ToString()), jsonReq, jsonResp);
                    _logHosvitalDB.GuardarLog(logService);
                    break;
                case 106:
                    ClienteHosvitalCambioTipoAfiliacion clienteCambioTipoAfiliacion = new ClienteHosvitalCambioTipoAfiliacion(hosvitalUrl, pollyConfig);
                    // Here NUEVOCODTIPOAFILIADO goes as the second builder argument and null as
                    // the last one.
                    var cambioTipoAfiliacion = CambioTipoAfiliacion.AgregarCambioTipoAfiliacion(novedad, novedad.NUEVOCODTIPOAFILIADO, _aliasNumeroDetPrc, null);

                    respuestaSolicitud = await clienteCambioTipoAfiliacion.NovedadCambioTipoAfiliacion(cambioTipoAfiliacion, hosvitalUriCambioTipoAfiliacion, parametros);
                    ejecutoAPI = true;

                    jsonReq = Newtonsoft.Json.JsonConvert.SerializeObject(cambioTipoAfiliacion);
                    jsonResp = Newtonsoft.Json.JsonConvert.SerializeObject(respuestaSolicitud);
                    logService = _logHosvitalDB.LogService(int.Parse(novedad.CODNOVEDAD.ToString()), jsonReq, jsonResp);
                    _logHosvitalDB.GuardarLog(logService);
                    break;
            }

            #endregion

            #region Validación de ejecución, consulta de respuestsa y mensajeria segura

            if (!ejecutoAPI)
                throw new ApplicationException("No existe un servicio de HOSVITAL que soporte este tipo de novedad");

            // Success stores the first result item on the novelty through _novedadBD and throws
            // when its Status is false. Failure stores the service error text on the novelty and
            // then throws.
            if (respuestaSolicitud.IsSucessfull && !respuestaSolicitud.IsError)
            {
                List<RespuestaNovedad> resultado = Newtonsoft.Json.JsonConvert.DeserializeObject<List<RespuestaNovedad>>(respuestaSolicitud.Result.ToString());
                _novedadBD.ActualizarRespuestaHosvital(novedad.CODNOVEDAD, Newtonsoft.Json.JsonConvert.SerializeObject(resultado.FirstOrDefault()));

                if (!resultado.FirstOrDefault().Status)
                    throw new Exception("Error datos: " + resultado.FirstOrDefault().ErrorMessages.FirstOrDefault());
            }
            else
            {
                _novedadBD.ActualizarRespuestaHosvital(novedad.CODNOVEDAD, respuestaSolicitud.ErrorMessage);
                throw new Exception("Error servicio: " + respuestaSolicitud.ErrorMessage);
            }
            #endregion
        }

        /// <summary>
        /// Proceso de consulyta datos de usuario para validaciones GALBEDEX
        /// </summary>
        /// <param name="numeroDoc"></param>
        /// <param name="tipoDoc"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public async Task<RespuestaConsultaAfiliado> InteroperabilidadNovedadConsulta(string numeroDoc, decimal tipoDoc)
        {
            // Looks up a person by document type and number. It uses its own client-credentials
            // login (client_id, client_secret, grant_type) and one base URL for both login and
            // query. It returns the deserialized answer, or null when the call neither succeeded
            // nor reported an error. Configuration, transport and reported errors throw
            // ApplicationException.
            string hosvitalUriLoginConsulta;
            string hosvitalUrlLoginConsulta;
            string hosvitalUriConsultaDatosAfiliado;
            string hosvitalgrant_type;

            CredencialesHosvitalConsulta credencialesHosvitalConsulta;
            PollyConfig pollyConfig;

            #region Configurar valores para el tema de reintentos del llamado de la API

            try
            {
                //Valores desde config
                hosvitalUrlLoginConsulta = ConfigurationManager.AppSettings["HosvitalUrlLoginConsulta"];
                hosvitalUriLoginConsulta = ConfigurationManager.AppSettings["HosvitalUriLoginConsulta"];
                hosvitalgrant_type = ConfigurationManager.AppSettings["Hosvitalgrant_type"];
                hosvitalUriConsultaDatosAfiliado = ConfigurationManager.AppSettings["HosvitalUriConsultaDatosAfiliado"];

                credencialesHosvitalConsulta = new CredencialesHosvitalConsulta()
                {
                    client_id = ConfigurationManager.AppSettings["Hosvitalclient_id"],
                    client_secret = ConfigurationManager.AppSettings["Hosvitalclient_secret"],
                    grant_type = ConfigurationManager.AppSettings["Hosvitalgrant_type"]
                };

                pollyConfig = new PollyConfig()
                {
                    IntentosMaximos = Convert.ToInt32(ConfigurationManager.AppSettings["IntentosMaximos"]),
                    TiempoEspera = Convert.ToInt32(ConfigurationManager.AppSettings["TiempoEsperaPolly"])
                };
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error configurando el llamado a servicios GALBEDEX. " + ex.Message);
            }
            #endregion

            #region Inicializar variables modelo para el proceso

            //Variables de control
            RespuestaCliente<object> respuestaSolicitud = new RespuestaCliente<object>();

            var clienteAutenticacion = new ClienteHttpAutenticacion(hosvitalUrlLoginConsulta, pollyConfig);

            // The token comes from access_token and is passed both as the AuthToken parameter and
            // as a separate argument to the query.
            RespuestaClienteConsulta<string> iniciarSesion = await clienteAutenticacion.IniciarSesionConsultaDatos(credencialesHosvitalConsulta, hosvitalUriLoginConsulta);

            Dictionary<string, string> parametros = new Dictionary<string, string>
            {
                 { "AuthToken", iniciarSesion.access_token }
            };

            #endregion

            #region Realizar selección de API dependiendo el tipo de novedad

            try
            {
                ClienteHosvitalConsultaDatosAfiliado clienteConsultaDatos = new ClienteHosvitalConsultaDatosAfiliado(hosvitalUrlLoginConsulta, pollyConfig);
                var consultaDatos = ConsultaDatosAfiliado.AgregarConsultaDatosAfiliado(numeroDoc, tipoDoc, _aliasNumeroDetPrc);

                respuestaSolicitud = await clienteConsultaDatos.NovedadConsultaDatosAfiliado(consultaDatos, hosvitalUriConsultaDatosAfiliado, parametros, iniciarSesion.access_token);
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error servicio: " + ex.Message);
            }
            #endregion

            // Replaced in each branch below: the deserialized answer on success, or null after a
            // failure that reported no error.
            RespuestaConsultaAfiliado resultado = new RespuestaConsultaAfiliado();
            #region Validación de ejecución, consulta de respuestsa y mensajeria segura

            if (respuestaSolicitud.IsSucessfull && !respuestaSolicitud.IsError)
            {
                resultado = Newtonsoft.Json.JsonConvert.DeserializeObject<RespuestaConsultaAfiliado>(respuestaSolicitud.Result.ToString());
            }
            else
            {
                if (respuestaSolicitud.IsError)
                    throw new ApplicationException("Error servicio: " + respuestaSolicitud.ErrorMessage);
                else
                    resultado = null;
            }
            #endregion

            return resultado;
        }

        /// <summary>
        /// Copies the fields the request builders read into the Novedad_M shape, turning a null
        /// reference document type into 0. The new affiliate type is not copied and is passed to
        /// the builders separately.
        /// </summary>
        public Novedad_M ObtenerNovedadCotizante(Novedad_MFM novedad)
        {
            return new Novedad_M()
            {
                CODTIPONOVEDAD = novedad.CODTIPONOVEDAD,
                CODTIPODOCUMENTO = novedad.CODTIPODOCUMENTO,
                NUMERODOCUMENTO = novedad.NUMERODOCUMENTO,
                CODTIPODOCUMENTOREF = novedad.CODTIPODOCUMENTOREF ?? 0,
                NUMERODOCUMENTOREF = novedad.NUMERODOCUMENTOREF,
                FECHANACIMIENTO = novedad.FECHANACIMIENTO,
                CODCIUDADNACIMIENTO = novedad.CODCIUDADNACIMIENTO,
                CODPARENTESCO = novedad.CODPARENTESCO,
                TELEFONO = novedad.TELEFONO,
                CELULAR = novedad.CELULAR,
                DIRECCION = novedad.DIRECCION,
                GRUPOSANGUINEO = novedad.GRUPOSANGUINEO,
                CODCIUDADRESIDENCIA = novedad.CODCIUDADRESIDENCIA,
                EMAIL = novedad.EMAIL,
                NOMBRE1 = novedad.NOMBRE1,
                NOMBRE2 = novedad.NOMBRE2,
                APELLIDO1 = novedad.APELLIDO1,
                APELLIDO2 = novedad.APELLIDO2,
                CODESTADOCIVIL = novedad.CODESTADOCIVIL,
                CODSEXO = novedad.CODSEXO,
                CODTIPODISCAPACIDAD = novedad.CODTIPODISCAPACIDAD,
                CODGRADODISCAPACIDAD = novedad.CODGRADODISCAPACIDAD,
                FALLOJUDICIAL = novedad.FALLOJUDICIAL,
                FECHAAFILIACION = novedad.FECHAAFILIACION,
                CODTIPOAFILIADO = novedad.CODTIPOAFILIADO
            };
        }

        /// <summary>
        /// Strict parse of the service's date text in yyyy-MM-ddTHH:mm:ss with the invariant
        /// culture. A value with a time-zone suffix or fractional seconds throws FormatException.
        /// The raw text is also written to the console.
        /// </summary>
        private DateTime CrearFechaHosvital(string fecha)
        {
            DateTime fechaConvertida = DateTime.ParseExact(fecha, "yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);
            Console.WriteLine(fecha);
            return fechaConvertida;
        }

        /// <summary>
        /// Callback for the version-2 multi-insert path. It runs the same EditarAfiliado update as
        /// version 1 in its own NovedadBD, on the supplied Motor or, when none is given, on this
        /// instance's Motor.
        /// </summary>
        public void EditarAfiliado(ClaseAfiliacionMultiplataforma<Afiliado_MFM> modelo, Motor? motorPensionado = null)
        {
            using (NovedadBD novedadBD = new NovedadBD(motorPensionado ?? Motor))
            {
                novedadBD.EditarAfiliado(modelo.Modelo, modelo.codTipoNovedad, modelo.esCausalProt, modelo.respuestaConsultaAfiliado);
            }
        }
        /// <summary>
        /// Protection-days callback. FechaIni must be set because the cast throws on null.
        /// CantDiasProtPensionado gives the length chosen in ProcesarNovedadPlanta, which is 30 or
        /// the DIASPROTLAB value.
        /// </summary>
        public void ProteccionLaboralBeneficiariosMP(ClaseAfiliacionMultiplataforma<Afiliado_MFM> modelo, Motor? motorPensionado = null)
        {
            using (NovedadBD novedadBD = new NovedadBD(motorPensionado ?? Motor))
            {
                novedadBD.ProteccionLaboralBeneficiarios(modelo.Modelo, (DateTime)modelo.FechaIni, modelo.CantDiasProtPensionado);
            }
        }
        /// <summary>
        /// Returns the Motor that the static PensionadoPrc.ObtenerMotorPensionados yields for the
        /// given motor.
        /// </summary>
        public Motor ObtenerMotorPensionados(Motor motor)
        {
            Motor motorPensionados = null;

            using (PensionadoPrc _pensionadoPrc = new PensionadoPrc(Motor))
            {
                motorPensionados = PensionadoPrc.ObtenerMotorPensionados(motor);
            }

            return motorPensionados;
        }

        public string PreProcesarReglasHosvital(decimal codEmpleado, decimal numVinculacion)
        {
            try
            {
                using (EmpleadoPrc empleadoPrc = new EmpleadoPrc(Motor))
                using (VinculacionPrc vinculacionPrc = new VinculacionPrc(Motor))
                using (VinculacionDetPrc vinculacionDetPrc = new VinculacionDetPrc(Motor))
                {
                    Empleado_MPP empleado = empleadoPrc.SeleccionarModelo(codEmpleado);
                    Vinculacion_MPP vinculacion = vinculacionPrc.SeleccionarModelo(numVinculacion);
                    Docente_MPP infoDocente = vinculacionPrc.SeleccionarInfoDocente(numVinculacion);
                    VinculacionDet_MPP vinculacionDet = vinculacionDetPrc.SeleccionarUltimaVincDetExistente(numVinculacion);

                    return "Este conjunto de datos se reportan a HOSTIVAL  con la novedad ";
                }
            }
            catch (Exception ex)
            {
                return "Proceso Hosvital: " + ex.Message;
            }
        }

        /// <summary>
        /// Rule-table selection. Each ListadoReglasHosvital row names a rule code, a novelty type
        /// and a comma list of accepted values for the fact with that code from ValidarReglas. A
        /// type is chosen when all its joined rules accept their fact. No match returns null, which
        /// makes the caller stop, and more than one match throws.
        /// </summary>
        private ConfiguracionGalbedex_MPP ProcesarReglasHosvital(Empleado_MPP empleado, Vinculacion_MPP vinculacion, VinculacionDet_MPP vinculacionDet, decimal causaReiro, string activoHosvital = "2", bool existeHosvital = false)
        {
            //Buscamos la afiliacion
            var afiliado = _afiliadoBD.Seleccionar(empleado.CODTIPODOCUMENTO, empleado.NUMDOCUMENTO);

            //Listado de resultado de las reglas de GALBEDEX
            Dictionary<decimal, string> valoresReglas = ValidarReglas(empleado, vinculacion, vinculacionDet, causaReiro, activoHosvital, existeHosvital);
            ConfiguracionGalbedex_MPP configuracionGalbedex = null;

            List<ReglasHosvital_MPP> reglasHosvital = new List<ReglasHosvital_MPP>();

            using (NovedadBD novedadBD = new NovedadBD(Motor))
            {
                reglasHosvital = novedadBD.ListadoReglasHosvital();

                // Inner join: a rule whose code has no fact is dropped. Values are split on commas
                // without trimming, so "1, 2" accepts "1" and " 2" but not "2".
                var resultado = reglasHosvital
                    .Join
                    (
                        valoresReglas,
                        r => r.CODREGLA,
                        d => d.Key,
                        (r, d) => new
                        {
                            CODTIPONOVEDAD = r.CODTIPONOVEDAD,
                            CODREGLA = r.CODREGLA,
                            Cumple = r.VALOR.Split(',').Contains(d.Value)
                        }
                     )
                    .ToList();

                // An empty join means no configured rule matched any fact code, and that throws
                // rather than returning null.
                if (resultado == null || !resultado.Any())
                    throw new ApplicationException("No tienes reglas configuradas");

                // Agrupar por CODTIPONOVEDAD y verificar si todas las reglas cumplen
                var agrupado = resultado
                    .GroupBy(l => l.CODTIPONOVEDAD)
                    .Select(g => new
                    {
                        TipoNovedad = g.Key,
                        CumplenTodos = g.All(x => x.Cumple)
                    });

                // Groups are keyed by CODTIPONOVEDAD, so the rules of one type combine with AND
                // and different types compete. For example, type 2 with rules 1 = "1" and 7 = "2"
                // qualifies only when fact 1 is "1" and fact 7 is "2".
                var grupoCumple = agrupado.Where(x => x.CumplenTodos);

                if (grupoCumple == null || !grupoCumple.Any())
                {
                    return configuracionGalbedex;
                }

                // Ambiguity is an error: two qualifying types abort the novelty instead of one
                // being picked.
                if (grupoCumple.Count() > 1)
                    throw new ApplicationException("Mas de una regla cumple");

                decimal codTipoNovedad = grupoCumple.FirstOrDefault().TipoNovedad;

                // The built configuration reports, counts as a retirement only for type 2, and has
                // no CAUSALRETIRO. The version-2 path therefore takes the cause from
                // CODTITUASUSPEN or from the caller.
                configuracionGalbedex = new ConfiguracionGalbedex_MPP()
                {
                    CODTIPONOVEDAD = codTipoNovedad,
                    //buscar datos de retiro
                    ESNOVEDADRETIRO = codTipoNovedad == 2 ? "S" : "N",
                    REPORTAAHOSVITAL = "S"
                };
            }
            return configuracionGalbedex;
        }

        /// <summary>
        /// Builds facts 1 to 11 as text: situation, bond novelty, continuity motive, contracting
        /// level, remote status, secretariat activity, bond state, register type, remote presence,
        /// retirement cause and pension presence. Inside the ENTPEN entity, secretariat activity is
        /// queried and fact 11 is forced to "S". Outside it, the pension schema is queried and fact
        /// 6 stays "N".
        /// </summary>
        private Dictionary<decimal, string> ValidarReglas(Empleado_MPP empleado, Vinculacion_MPP vinculacion, VinculacionDet_MPP vinculacionDet, decimal? causaRetiro, string activoHosvital = "2", bool existeHosvital = false)
        {
            bool estaActivoEnSecretaria = false;
            bool existeEnPensionadoConPension = false;
            string entidad = "";
            string entidadActual = Motor.Certificado.Entidad;
            string entidadGALBEDEX = Motor.LeerConfiguracion2("ENTPEN", "-1");
            Dictionary<decimal, string> valores = new Dictionary<decimal, string>();

            using (PensionadoPrc pensionadoPrc = new PensionadoPrc(Motor))
            {
                using (ClasesGeneralesBD clasesGeneralesDB = new ClasesGeneralesBD(Motor))
                {
                    entidad = clasesGeneralesDB.ObtenerDescripcion("ENTIDAD_TH", "CODCONEXION", Motor.Sql.Cadena(entidadActual), "CODENTIDAD");
                }
                // Unlike ProcesarNovedadPlanta, there is no test for an unset ENTPEN here, so the
                // pension query runs whenever the translated entity differs from the setting.
                if (entidad != entidadGALBEDEX)
                {
                    AccionEsquemaPensionadosResult result = pensionadoPrc.AccionEsquemaPensionadosApi(15, new AccionEsquemaPensionados_M { CodTipoDocumento = empleado.CODTIPODOCUMENTO, NumeroDocumento = empleado.NUMDOCUMENTO });
                    existeEnPensionadoConPension = result.ExisteEnPensionadoConPension;
                }
                else
                {
                    estaActivoEnSecretaria = pensionadoPrc.EstaActivoEnSecretaria(empleado.CODEMPLEADO, false);
                    existeEnPensionadoConPension = true;
                }
            }

            valores.Add(1, vinculacionDet.CODSITUACIONLABORAL.ToString());
            valores.Add(2, vinculacionDet.CODVINCULACIONNOVEDAD.ToString());
            // A null CODCONTINUIDADMOTIVO prints as empty text and is stored as "0", the same
            // default the version-1 path uses.
            valores.Add(3, string.IsNullOrWhiteSpace(vinculacion.CODCONTINUIDADMOTIVO.ToString()) ? "0" : vinculacion.CODCONTINUIDADMOTIVO.ToString());
            valores.Add(4, vinculacionDet.CODNIVELCONTRATACION.ToString());
            // Fact 5 is "S" only for status "1". Statuses "2" and "3", and the "2" sent when the
            // query returned nothing, all give "N", so fact 9 is what separates "not found" from
            // "found inactive".
            valores.Add(5, activoHosvital == "1" ? "S" : "N");
            valores.Add(6, estaActivoEnSecretaria ? "S" : "N");
            valores.Add(7, vinculacion.CODVINCULACIONESTADO.ToString());
            valores.Add(8, vinculacionDet.TIPOREG.ToString());
            valores.Add(9, existeHosvital ? "S" : "N");
            // The caller passes a plain decimal, so this fact is its text form; a cause left at 0
            // gives "0".
            valores.Add(10, causaRetiro.ToString());
            valores.Add(11, existeEnPensionadoConPension ? "S" : "N");


            return valores;
        }
    }
}
