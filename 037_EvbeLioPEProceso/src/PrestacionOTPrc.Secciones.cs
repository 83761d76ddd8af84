/*
 * Builds the section objects of an OT benefit request (observations, substitution, court ruling,
 * legal representative, financial data, aid, beneficiaries, severance and pension) from records
 * read through _prestacionOTBD. Each Datos* method creates an empty DTO and returns it untouched
 * unless its flag argument is exactly "S". A caller therefore gets a non-null object for every
 * section, even when the section is switched off. The "Referencia" variants first copy the *REF
 * columns stored on the OT row. Then, only when a configuration key read through Motor is "S" and
 * the row has a positive CODPRESTACIONREF, they overwrite most of those values with data of the
 * referenced earlier benefit. The methods share only _prestacionOTBD and Motor, so they can be
 * called in any order.
 */
using EvbeLio.PE.Modelo;
using FendaNo.Modelo.PE;
using Auxilio_MPE = EvbeLio.PE.Modelo.Auxilio_MPE;
using PrestacionOT_VPE = EvbeLio.PE.Modelo.PrestacionOT_VPE;
using PresOTRespuesta_MPE = EvbeLio.PE.Modelo.PresOTRespuesta_MPE;
using PensionSustitucion_MPE = EvbeLio.PE.Modelo.PensionSustitucion_MPE;
using PrestacionOTRepresenta_MPE = EvbeLio.PE.Modelo.PrestacionOTRepresenta_MPE;
using TiempoServicio_MPE = FendaNo.Modelo.PE.PEParticular.TiempoServicio_MPE;
namespace EvbeLio.PE.Proceso
{    
    #region Call Namespaces
    using EVROLIN.HG.BD;
    using EVROLIN.HG.Comun;
    using EVROLIN.HG.Proceso;
    using ClosedXML.Excel;
    using HG.BD;
    using HG.Modelo;
    using System;
    using System.Collections.Generic;
    #endregion

    #region Initial class
    /// <summary>
    /// Contiene la lógica del negocio de pensiones relacionada con las
    /// prestaciones
    /// </summary>
    public partial class PrestacionOTPrc : BasePrc
    {
        // _prestacionOTBD está en PrestacionOTPrc.cs.

        /// <summary>
        /// Obtiene el tipo de prestación para el pensionado
        /// </summary>
        /// <param name="codTipoPrestacion">decimal</param>
        /// <param name="codTipoTramite">decimal</param>
        /// <returns>Nullable decimal</returns>
        private decimal? ObtenerTipoPrestacionHomologo(decimal codTipoPrestacion, decimal codTipoTramite)
        {
            // Looks up the mapping row for the pair of codes; when no row exists, the
            // null-conditional access makes the method return null instead of throwing.
            TipoOTXTipoTramite_MPE tipoOTXTipoTramite = _prestacionOTBD.SeleccionarTipoOTXTipoTramite(codTipoPrestacion, codTipoTramite);
            return tipoOTXTipoTramite?.CODHOMOLOGOPENSIONADO;
        }        
        /// <summary>
        /// Loads the stored answer of the benefit and keeps only its observation text. When there
        /// is no answer, or its text is null, the field falls back to an empty string, so
        /// ObservacionGalbedex is never null.
        /// </summary>
        private OTObservacion_DTO DatosObservacionOT(decimal codPrestacion)
        {
            PresOTRespuesta_MPE respuesta = ObtenerRespuesta(codPrestacion);
            OTObservacion_DTO observacion = new OTObservacion_DTO();
            #region Campos relacionados con la sección Observaciones
            observacion.ObservacionGalbedex = respuesta?.OBSERVACIONFOMAG ?? string.Empty;
            #endregion
            return observacion;
        }
        private OTPensionSustitucion_DTO DatosSustitucionOT(decimal codPrestacion, string Sustitucion)
        {
            OTPensionSustitucion_DTO sustitucion = new OTPensionSustitucion_DTO();
            // The comparison is ordinal and case-sensitive, so "s", null or any other value yields
            // the empty DTO without touching the database.
            if (Sustitucion != "S")
                return sustitucion;
            // The first lookup is restricted to substitutions of OT origin. The fallback below
            // uses the pension row's CODPRESTACIONREF and looks up without an origin. Example: OT
            // 500 has no OT substitution but its pension row references 320, so the substitution
            // of 320 is returned.
            PensionSustitucion_MPE pensionSustitucion = _prestacionOTBD.ObtenerSustitucion(codPrestacion, eOrigenPrestacionPen.OT.ToString());
            if (pensionSustitucion == null)
            {
                PrestacionOTPen_MPE prestacionOTPen = _prestacionOTBD.SeleccionarPrestacionPen(codPrestacion);
                // A missing or non-positive reference means there is no earlier benefit to fall
                // back on, and pensionSustitucion stays null.
                if (prestacionOTPen != null && prestacionOTPen.CODPRESTACIONREF.HasValue && prestacionOTPen.CODPRESTACIONREF.Value > 0)
                    pensionSustitucion = _prestacionOTBD.ObtenerSustitucion(prestacionOTPen.CODPRESTACIONREF.Value);
            }
            // When both lookups fail, the DTO is returned with all its default values.
            if (pensionSustitucion != null)
            {
                sustitucion.CodPrestacion = pensionSustitucion.CODPRESTACION;
                sustitucion.NumVinculacion = pensionSustitucion.NUMVINCULACION;
                sustitucion.CodVinculacionTipo = pensionSustitucion.CODVINCULACIONTIPO;
                sustitucion.VinculacionTipo = pensionSustitucion.VINCULACIONTIPO;
                sustitucion.CodTipoPrestacion = pensionSustitucion.CODTIPOPRESTACION;
                sustitucion.TipoPrestacion = pensionSustitucion.TIPOPRESTACION;
                sustitucion.NumeroResolucion = pensionSustitucion.NUMERORESOLUCION;
                sustitucion.FechaResolucion = pensionSustitucion.FECHARESOLUCION;
                sustitucion.Identificador = pensionSustitucion.IDENTIFICADOR;
                sustitucion.Origen = pensionSustitucion.ORIGEN;
            }
            return sustitucion;
        }
        private OTFallo_DTO DatosFalloOT(decimal codPrestacion, string Fallo)
        {
            OTFallo_DTO fallo = new OTFallo_DTO();
            if (Fallo != "S")
                return fallo;
            // The *DEMTE columns describe the claimant of the ruling and fill the person fields of
            // the DTO. A missing row leaves the DTO empty.
            PrestacionOTFallo_MPE prestacionOTFallo = _prestacionOTBD.SeleccionarFalloOT(codPrestacion);
            if (prestacionOTFallo != null)
            {
                fallo.CodTipoDocumento = prestacionOTFallo.CODTIPODOCUMENTODEMTE;
                fallo.NumeroDocumento = prestacionOTFallo.NUMDOCUMENTODEMTE;
                fallo.PrimerNombre = prestacionOTFallo.NOMBRE1DEMTE;
                fallo.SegundoNombre = prestacionOTFallo.NOMBRE2DEMTE;
                fallo.PrimerApellido = prestacionOTFallo.APELLIDO1DEMTE;
                fallo.SegundoApellido = prestacionOTFallo.APELLIDO2DEMTE;
                fallo.CodTipoFallo = prestacionOTFallo.CODTIPOFALLO;
                fallo.Juzgado = prestacionOTFallo.JUZGADO;
                fallo.NumeroProceso = prestacionOTFallo.NUMPROCESO;
                fallo.FechaCumplimiento = prestacionOTFallo.FECHACUMPLIMIENTO;
                fallo.CodInstancia = prestacionOTFallo.CODINSTANCIA;
                fallo.FechaInstancia = prestacionOTFallo.FECHAINSTANCIA;
            }
            return fallo;
        }
        private OTRespresentanteLegal_DTO DatosRepresentanteLegalOT(decimal codPrestacion, string RpteXApoderado)
        {
            OTRespresentanteLegal_DTO representanteLegal = new OTRespresentanteLegal_DTO();
            if (RpteXApoderado != "S")
                return representanteLegal;
            PrestacionOTRepresenta_MPE prestacionOTRepresenta = _prestacionOTBD.SeleccionarRepresentante(codPrestacion);
            if (prestacionOTRepresenta != null)
            {
                // Only the exact text "S" marks the representative as an attorney; null or any
                // other value gives false.
                representanteLegal.EsApoderado = prestacionOTRepresenta.ESAPODERADO == "S";
                representanteLegal.CodTipoPersona = prestacionOTRepresenta.CODTIPOPERSONA;
                representanteLegal.RazonSocial = prestacionOTRepresenta.RAZONSOCIAL;
                representanteLegal.PrimerNombre = prestacionOTRepresenta.NOMBRE1;
                representanteLegal.SegundoNombre = prestacionOTRepresenta.NOMBRE2;
                representanteLegal.PrimerApellido = prestacionOTRepresenta.APELLIDO1;
                representanteLegal.SegundoApellido = prestacionOTRepresenta.APELLIDO2;
                representanteLegal.CodTipoDocumento = prestacionOTRepresenta.CODTIPODOCUMENTO;
                representanteLegal.NumeroDocumento = prestacionOTRepresenta.NUMDOCUMENTO;
                representanteLegal.Email = prestacionOTRepresenta.EMAIL;
                // The confirmation field is filled from the same EMAIL column, so both fields
                // match when an existing record is loaded.
                representanteLegal.ConfirmarEmail = prestacionOTRepresenta.EMAIL;
                representanteLegal.Telefono = prestacionOTRepresenta.TELEFONO;
                representanteLegal.Movil = prestacionOTRepresenta.MOVIL;
                representanteLegal.Direccion = prestacionOTRepresenta.DIRECCION;
                representanteLegal.CodCiudad = prestacionOTRepresenta.CODCIUDAD;
                representanteLegal.NumeroTarjetaProfesional = prestacionOTRepresenta.NUMTARJETAPROFESIONAL;
                representanteLegal.CodParentesco = prestacionOTRepresenta.CODPARENTESCO;
            }
            return representanteLegal;
        }
        private OTInformacionFinanciera_DTO DatosInformacionFinancieraOT(PrestacionOT_VPE prestacionOT, string InfoFinanciera)
        {
            OTInformacionFinanciera_DTO informacionFinanciera = new OTInformacionFinanciera_DTO();
            if (InfoFinanciera != "S")
                return informacionFinanciera;
            // The financial data comes straight from the view row passed in, with no extra query.
            informacionFinanciera.CodBanco = prestacionOT?.CODBANCO;
            informacionFinanciera.CodTipoCuenta = null;
            // The account type is stored as text. A blank value, or text that decimal.TryParse
            // rejects under the current culture, leaves CodTipoCuenta null. Example: "2" gives 2,
            // while "AH" gives null.
            if (!string.IsNullOrWhiteSpace(prestacionOT.CODCUENTATIPO))
            {
                decimal result;
                if (decimal.TryParse(prestacionOT.CODCUENTATIPO, out result))
                {
                    informacionFinanciera.CodTipoCuenta = result;
                }
            }
            informacionFinanciera.NumeroCuenta = prestacionOT.NUMCUENTA;
            // As with the email, the confirmation number is copied from the same column, so both
            // fields agree when the record is loaded.
            informacionFinanciera.ConfirmarNumeroCuenta = prestacionOT.NUMCUENTA;
            return informacionFinanciera;
        }
        private OTPrestacionReferenciaAuxilio_DTO DatosAuxilioReferenciaOT(decimal codPrestacion, string Auxilio)
        {
            OTPrestacionReferenciaAuxilio_DTO auxilio = new OTPrestacionReferenciaAuxilio_DTO();
            if (Auxilio != "S")
                return auxilio;
            PrestacionOTAux_MPE prestacionOTAux = _prestacionOTBD.SeleccionarPrestacionAux(codPrestacion);
            // The reference values stored on the OT aid row are copied first. If the row is
            // missing, every field ends up null.
            auxilio.PorcentajePerdidaCapacidadLaboral = prestacionOTAux?.DISMINCAPLABREF?.ToString();
            auxilio.FechaDictamen = prestacionOTAux?.FECHADICTAMENREF;
            auxilio.FechaOcurrenciaEvento = prestacionOTAux?.FECHAOCEVENTOREF;
            auxilio.ValorGastosFunerarios = prestacionOTAux?.VALORGASTOSREF?.ToString();
            auxilio.CodCausalFallecimiento = prestacionOTAux?.CODCAUSAFALLREF;
            // Unless PREOT_CONSULAUXREF reads "S", the stored reference columns are the final
            // result.
            string consuRefe = Motor.LeerConfiguracion2EF("PREOT_CONSULAUXREF", "N");
            if (consuRefe != "S")
                return auxilio;
            // Without a positive CODPRESTACIONREF there is no earlier aid to read, so the stored
            // values are kept.
            if (prestacionOTAux == null || !prestacionOTAux.CODPRESTACIONREF.HasValue || prestacionOTAux.CODPRESTACIONREF.Value <= 0)
                return auxilio;
            // If no aid exists for the referenced code, antecedent is null and all five fields are
            // overwritten with null, discarding the stored reference values.
            Auxilio_MPE antecedente = SeleccionarAuxilio(prestacionOTAux.CODPRESTACIONREF.Value);
            auxilio.PorcentajePerdidaCapacidadLaboral = antecedente?.DISMININUCIONCAPLAB?.ToString();
            auxilio.FechaDictamen = antecedente?.FECHADICTAMEN;
            auxilio.FechaOcurrenciaEvento = antecedente?.FECHAOCURRENCIAEVENTO;
            auxilio.ValorGastosFunerarios = antecedente?.VALORGASTOS?.ToString();
            auxilio.CodCausalFallecimiento = antecedente?.CODCAUSAFALLECIMIENTO;
            return auxilio;
        }
        /// <summary>
        /// Obtiene el auxilio asociado a la prestación.
        /// </summary>
        /// <param name="codPrestacion">decimal</param>
        /// <returns>Auxilio_MPE</returns>
        public Auxilio_MPE SeleccionarAuxilio(decimal codPrestacion)
        {
            // The using block disposes the AuxiliosPrc instance, which is built on the same Motor,
            // right after the single read.
            using (AuxiliosPrc auxilios = new AuxiliosPrc(Motor))
            {
                return auxilios.SeleccionarAuxilio(codPrestacion);
            }
        }
        private OTPrestacionAuxilio_DTO DatosAuxilioOT(decimal codPrestacion, string Auxilio)
        {
            OTPrestacionAuxilio_DTO auxilio = new OTPrestacionAuxilio_DTO();
            if (Auxilio != "S")
                return auxilio;
            PrestacionOTAux_MPE prestacionOTAux = _prestacionOTBD.SeleccionarPrestacionAux(codPrestacion);
            auxilio.PorcentajePerdidaCapacidadLaboral = prestacionOTAux?.DISMINCAPLAB?.ToString();
            auxilio.FechaDictamen = prestacionOTAux?.FECHADICTAMEN;
            auxilio.FechaOcurrenciaEvento = prestacionOTAux?.FECHAOCEVENTO;
            auxilio.ValorGastosFunerarios = prestacionOTAux?.VALORGASTOS?.ToString();
            auxilio.CodCausalFallecimiento = prestacionOTAux?.CODCAUSAFALL;
            return auxilio;
        }
        /// <summary>
        /// Fills two lists from the same benefit code: its current beneficiaries and those of the
        /// referenced earlier benefit.
        /// </summary>
        public OTBeneficiarios_DTO DatosBeneficiariosOT(decimal codPrestacion, string Beneficiarios)
        {
            OTBeneficiarios_DTO beneficiarios = new OTBeneficiarios_DTO();
            if (Beneficiarios != "S")
                return beneficiarios;
            beneficiarios.Beneficiarios = CargarBeneficiariosOT(codPrestacion);
            // Passing true switches CargarBeneficiariosOT to the reference query.
            beneficiarios.BeneficiariosReferencia = CargarBeneficiariosOT(codPrestacion, true);
            return beneficiarios;
        }
        public List<OTBeneficiario_DTO> CargarBeneficiariosOT(decimal codPrestacion, bool esPrevio = false)
        {
            // esPrevio defaults to false, so a call with only the code returns the current
            // beneficiaries.
            return esPrevio ? _prestacionOTBD.CargarBeneficiariosReferenciaOT(codPrestacion) : _prestacionOTBD.CargarBeneficiariosOT(codPrestacion);
        }

        private OTPrestacionReferenciaCesantia_DTO DatosCesantiaReferenciaOT(decimal codPrestacion, string Cesantia)
        {
            OTPrestacionReferenciaCesantia_DTO cesantia = new OTPrestacionReferenciaCesantia_DTO();
            if (Cesantia != "S")
                return cesantia;
            // Starts from the reference dates stored on the severance row. A missing row gives two
            // null dates.
            PrestacionOTCes_MPE prestacionOTCes = _prestacionOTBD.SeleccionarPrestacionCes(codPrestacion);
            cesantia.FechaInicial = prestacionOTCes?.FECHAINICIALREF;
            cesantia.FechaFinal = prestacionOTCes?.FECHAFINALREF;
            // The same pattern as the aid section, controlled by the key PREOT_CONSULCESREF.
            string consuRefe = Motor.LeerConfiguracion2EF("PREOT_CONSULCESREF", "N");
            if (consuRefe != "S")
                return cesantia;
            if (prestacionOTCes == null || !prestacionOTCes.CODPRESTACIONREF.HasValue || prestacionOTCes.CODPRESTACIONREF.Value <= 0)
                return cesantia;
            // The service time of the referenced benefit replaces both dates. A null result sets
            // both to null.
            TiempoServicio_MPE tiempoServicio = SeleccionarTiempoServicio(prestacionOTCes.CODPRESTACIONREF.Value);
            cesantia.FechaInicial = tiempoServicio?.FECHAINI;
            cesantia.FechaFinal = tiempoServicio?.FECHAFIN;
            return cesantia;
        }

        private OTPrestacionCesantia_DTO DatosCesantiaOT(decimal codPrestacion, string Cesantia)
        {
            OTPrestacionCesantia_DTO cesantia = new OTPrestacionCesantia_DTO();
            if (Cesantia != "S")
                return cesantia;
            // The own columns of the severance row are used here, not the *REF columns read by
            // DatosCesantiaReferenciaOT. A missing row leaves every field null.
            PrestacionOTCes_MPE prestacionOTCes = _prestacionOTBD.SeleccionarPrestacionCes(codPrestacion);
            cesantia.FechaInicial = prestacionOTCes?.FECHAINICIAL;
            cesantia.FechaFinal = prestacionOTCes?.FECHAFINAL;
            cesantia.CodMotivoCesantia = prestacionOTCes?.CODMOTIVOCES;
            cesantia.CodTipoCesantia = prestacionOTCes?.CODTIPOCES;
            cesantia.CodMotivoCambioRegimen = prestacionOTCes?.CODMOTIVOCAMREG;
            cesantia.CodRegimenParcial = prestacionOTCes?.CODREGIMENPARCIAL;
            cesantia.RegimenParcialFechaDesde = prestacionOTCes?.RPFECHADESDE;
            cesantia.RegimenParcialFechaHasta = prestacionOTCes?.RPFECHAHASTA;
            return cesantia;
        }
        private OTPrestacionReferenciaPension_DTO DatosPensionReferenciaOT(decimal codPrestacion, string Pension)
        {
            OTPrestacionReferenciaPension_DTO pension = new OTPrestacionReferenciaPension_DTO();
            if (Pension != "S")
                return pension;
            // The pension row and the general benefit info are both read for the current code. The
            // death date always comes from the info record, not from the pension row.
            PrestacionOTPen_MPE prestacionOTPen = _prestacionOTBD.SeleccionarPrestacionPen(codPrestacion);
            PrestacionInfo_MPE prestacionInfo = SeleccionarPrestacionInfo(codPrestacion);
            pension.NumVinculacionRef = prestacionOTPen?.NUMVINCULACIONREF;
            pension.Identificador = prestacionOTPen?.IDENTIFICADOREF;
            pension.FechaStatus = prestacionOTPen?.FECHASTATUSREF;
            pension.ValorMesadaStatus = prestacionOTPen?.VALORMESADASTATUSREF;
            pension.FechaEfectividad = prestacionOTPen?.FECHAEFECTIVIDADREF;
            pension.ValorMesadaEfectividad = prestacionOTPen?.VALORMESADAREF;
            pension.FechaPrescripcion = prestacionOTPen?.FECHAPRESCRIPCIONREF;
            // When prestacionOTPen is null, the null-conditional chain yields null for the whole
            // expression, including the ToString call.
            pension.PorcentajePerdidaCapacidadLaboral = prestacionOTPen?.PORCENTAJECAPACIDADLABREF.ToString();
            pension.FechaDictamen = prestacionOTPen?.FECHADICTAMENREF;
            pension.FechaEstructuracion = prestacionOTPen?.FECHAESTRUCTURACIONREF;
            pension.FechaFallecimiento = prestacionInfo?.FECHADECESO;
            // The key PREOT_CONSULPENREF decides whether data of the earlier benefit replaces the
            // stored reference columns.
            string consuRefe = Motor.LeerConfiguracion2EF("PREOT_CONSULPENREF", "N");
            if (consuRefe != "S")
                return pension;
            if (prestacionOTPen == null || !prestacionOTPen.CODPRESTACIONREF.HasValue || prestacionOTPen.CODPRESTACIONREF.Value <= 0)
                return pension;
            // Both reads of the earlier benefit go through one PrestacionPensionPrc, which is
            // disposed when the block ends.
            using (PrestacionPensionPrc pensionPrc = new PrestacionPensionPrc(Motor))
            {
                // Only the dates, the percentage and the death date are replaced below.
                // NumVinculacionRef, Identificador and the two monthly amounts keep the values
                // from the stored *REF columns.
                PrestacionPension_MPE pensionAntecedente = pensionPrc.SeleccionarPrestacionPension(prestacionOTPen.CODPRESTACIONREF.Value);
                PrestacionInfo_MPE infoAntecedente = pensionPrc.SeleccionarPrestacionInfo(prestacionOTPen.CODPRESTACIONREF.Value);
                pension.FechaStatus = pensionAntecedente?.FECHASTATUS;
                pension.FechaEfectividad = pensionAntecedente?.FECHAEFECTIVIDAD;
                pension.FechaPrescripcion = pensionAntecedente?.FECHAPRESCRIPCION;
                pension.PorcentajePerdidaCapacidadLaboral = pensionAntecedente?.PORCENTAJECAPACIDADLABORAL.ToString();
                pension.FechaDictamen = pensionAntecedente?.FECHADICTAMEN;
                pension.FechaEstructuracion = pensionAntecedente?.FECHAESTRUCTURACION;
                // The death date now comes from the earlier benefit's info, replacing the one read
                // for the current code.
                pension.FechaFallecimiento = infoAntecedente?.FECHADECESO;
            }
            return pension;
        }
        private OTPrestacionPension_DTO DatosPensionOT(decimal codPrestacion, string Pension)
        {
            OTPrestacionPension_DTO pension = new OTPrestacionPension_DTO();
            if (Pension != "S")
                return pension;
            // Reads the same pension row as the reference section but uses its own columns. The
            // prescription date, for example, comes from FECHAPRESCRIPCIONOT.
            PrestacionOTPen_MPE prestacionOTPen = _prestacionOTBD.SeleccionarPrestacionPen(codPrestacion);
            PrestacionInfo_MPE prestacionInfo = SeleccionarPrestacionInfo(codPrestacion);
            pension.FechaStatus = prestacionOTPen?.FECHASTATUS;
            pension.FechaEfectividad = prestacionOTPen?.FECHAEFECTIVIDAD;
            pension.FechaPrescripcion = prestacionOTPen?.FECHAPRESCRIPCIONOT;
            // Both null-conditionals are needed here: a missing row or a missing percentage each
            // leave the text null.
            pension.PorcentajePerdidaCapacidadLaboral = prestacionOTPen?.PORCENTAJECAPACIDADLABORAL?.ToString();
            pension.FechaDictamen = prestacionOTPen?.FECHADICTAMEN;
            pension.FechaEstructuracion = prestacionOTPen?.FECHAESTRUCTURACION;
            pension.FechaFallecimiento = prestacionInfo?.FECHADECESO;
            return pension;
        }
    }
    #endregion
}
