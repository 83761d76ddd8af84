/*
 * Imports employee extension lines. Procesar splits a delimited record and checks its field count
 * against an XML structure. For action "I" with option bit 1 it converts each field and passes the
 * first nine to BProcesarLineaSPImportarDependencia. That method validates the values and the
 * employee's current employment and detail rows, copies their stored values into instance fields,
 * and replaces the dates and act data with the imported ones. It then inserts a new employment row
 * and its first detail row in one transaction. Because the values live in instance fields, an
 * instance handles one line at a time, and sFlagCodEmpleado and the cached pension-scheme flag
 * persist from line to line.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.AH.BD;
using EvbeLio.EO.Proceso;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.BD;
using System;
using System.Linq;
using System.Xml;

namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Imports one staff-file line per call as an extension of the employee's current employment.
    /// Most values are instance fields, and each `o*` field starts as DBNull. The fields read by
    /// the fill-ins below are reset to DBNull for each line, and a fill-in copies a stored value
    /// only while its field is still DBNull.
    /// </summary>
    public class VinculacionDetActualPrc : BasePrc, IArchivoImportacion
    {
        #region Variables        
        /// <summary>
        /// Field validator created in the constructor. Procesar calls its ValidarxEstrucXML2 to
        /// convert each raw field by its position in the XML structure.
        /// </summary>
        EVROLIN.HG.Comun.Validar Herramientas;
        /// <summary>
        /// Numeric values for the new employment and detail rows. Most are copied from the stored
        /// rows by BProcesarLineaSPImportarDependencia, and a few are set to fixed codes there.
        /// They are not cleared between lines, but every line that reaches the copy steps
        /// overwrites them.
        /// </summary>
        private decimal dCodEmpleado, dNumVinculacion, dCodVinculacionCategoria, dCodVinculacionEstado, dCodVacacionesMetodo,
                      dCodCalendario, dOrigen, dVinculacionDet, dCodEsquema, dCodNivelContratacion,
                      dCodFrecuencia, dCodDedicacionLaboral, dBasico, dCodTurno, dCodSituacionLaboral, dCodGrupoRiesgo,
                      dCodVinculacionNovedad, dCodArea, dCodCiudadUbicacionLaboral, dTipoReg, dHorasTrab;
        /// <summary>
        /// Dates of the current line: the imported start, closing and act dates, the liquidation
        /// start from the occurrence check, and the stored entry dates, which the insert branches
        /// replace with imported ones. dtFechaIngresoEmpresaTemp keeps the stored company entry
        /// date so it can become the continuity date.
        /// </summary>
        private DateTime dtFechaIngresoNomina, dtFechaIngresoEmpresa, dtFechaCreacion, dtFechaIni, dtFechaIngresoEmpresaTemp,
                         dtFechaIniLiq, dtFechaCierreProrroga, dtFechaActoAdministrativo, dtFechaActoAdministrativoPos;
        /// <summary>
        /// Nullable column values are kept as objects so DBNull can go straight to the insert
        /// calls. oCodActoAdministrativo and oNumeroActoAdministrativo are set from the import and
        /// are in neither reset list, so no fill-in replaces them. oDetOrigen, oDetOrigen2 and
        /// oCodEmpresaTraslado are never assigned and reach the insert as DBNull.
        /// </summary>
        private Object oNombramientoCodActoAdmin = DBNull.Value, oNombramientoFecha = DBNull.Value, oNombramientoNumero = DBNull.Value,
                      oPosesionCodActoAdministrativo = DBNull.Value, oPosesionFecha = DBNull.Value, oPosesionNumero = DBNull.Value,
                      oContinuidadEmpresa = DBNull.Value, oContinuidadFecha = DBNull.Value,
                      oRetiroFecha = DBNull.Value, oRetiroFechaLiq = DBNull.Value, oRetiroCodActoAdministrativo = DBNull.Value,
                      oRetiroFechaActoAdministrativo = DBNull.Value, oRetiroNumeroActoAdministrativo = DBNull.Value, oCodCausaRetiro = DBNull.Value,
                      oDetOrigen = DBNull.Value, oDetOrigen2 = DBNull.Value, oRetiroConfirmado = DBNull.Value,
                      oCodContinuidadMotivo = DBNull.Value, oCodEmpresaContinuidad = DBNull.Value, oCodEmpresaTraslado = DBNull.Value,
                      oFechaIniLiq = DBNull.Value, oFechaFinLiq = DBNull.Value, oFechaLiqRetroActivo = DBNull.Value, oFechaIni = DBNull.Value,
                      oFechaFin = DBNull.Value, oCodEncargo = DBNull.Value, oBasicoEncargo = DBNull.Value, oCodSucursal = DBNull.Value,
                      oManejaPuntos = DBNull.Value, oRefNumVinculacion = DBNull.Value, oRealVinculacionDet = DBNull.Value, oRefVinculacionDet = DBNull.Value, oCodAreaEducativa = DBNull.Value,
                      oCodAreaEducativaTecnica = DBNull.Value, oCodNivelEducacion = DBNull.Value, oCodNivelDicta = DBNull.Value,
                      oCodVinculacionTipo = DBNull.Value, oObs = DBNull.Value, oCodActoAdministrativo = DBNull.Value,
                      oFechaActoAdministrativo = DBNull.Value, oNumeroActoAdministrativo = DBNull.Value, oGradoEncargo = DBNull.Value,
                      oCodCentroCostoEncargo = DBNull.Value, oCodDependenciaEncargo = DBNull.Value, oOtraAreaEducativaTecnica = DBNull.Value,
                      oCodOcurrencia = DBNull.Value, oCodOcurrenciaRef = DBNull.Value;
        /// <summary>
        /// Set from the frequency start date stored for the current employment, only when that
        /// value is present.
        /// </summary>
        private DateTime dtFechaIniFrecuencia;
        /// <summary>
        /// Posesion act values taken from the import, plus the raw frequency start read from the
        /// database before it is unboxed into dtFechaIniFrecuencia.
        /// </summary>
        private Object oCodActoAdministrativoPos = DBNull.Value, oFechaIniFrecuencia = DBNull.Value, oNumeroActoAdministrativoPos = DBNull.Value;

        /// <summary>
        /// Text values copied from the stored rows. sUsuario is the certificate user written on
        /// both inserted rows, and sSituacionesAusencia holds configuration key 6009 for the
        /// active-employment checks.
        /// </summary>
        private String sContinuidad, sUsuario, sRetiroDesligar, sCodCargoEmpresa, sCodCentroCosto, sCodDependencia,
                       sGrado, sSituacionesAusencia;

        #endregion

        #region Constructores
        /// <summary>
        /// Keeps the engine that every BD helper opened in this class receives, and creates the
        /// validator that Procesar needs before any line is converted.
        /// </summary>
        public VinculacionDetActualPrc(Motor MotorBD)
            : base(MotorBD)
        {
            Motor = MotorBD;
            Herramientas = new EVROLIN.HG.Comun.Validar();
        }
        #endregion

        #region Metodos
        /// <summary>
        /// Validates one converted line and records it as a new employment that continues the
        /// current one. It checks the nine inputs, reads configuration, and validates the employee,
        /// act codes and act numbers. It then finds the current employment and its detail, copies
        /// their stored values, and computes the liquidation start. After checking dates, pending
        /// records and duplicates, it builds the new values and inserts both rows. Any failed check
        /// throws ApplicationException before anything is written.
        /// </summary>
        public void BProcesarLineaSPImportarDependencia(Object CodEmpleado, Object FechaIni, Object FechaCierreProrroga, Object CodActoAdministrativo,
            Object FechaActoAdministrativo, Object NumeroActoAdministrativo, Object CodActoAdministrativoPos, Object FechaActoAdministrativoPos,
            Object NumeroActoAdministrativoPos, Object Peticion)
        {
            // Each input must be non-empty and not DBNull, and must already be the exact boxed
            // type it is cast to (decimal, DateTime or String). An int or string code fails the
            // unboxing with InvalidCastException instead of reaching this message.
            if (CodEmpleado.ToString() == "" || CodEmpleado == DBNull.Value)
                throw new ApplicationException("Codigo del Empleado no existe, CodEmpleado=" + CodEmpleado);
            else
                dCodEmpleado = (decimal)CodEmpleado;

            if (FechaIni.ToString() == "" || FechaIni == DBNull.Value)
                throw new ApplicationException("Fecha Inicial Invalida, FechaIni=" + FechaIni);
            else
                dtFechaIni = (DateTime)FechaIni;

            // The closing date becomes both the retirement date and the retirement liquidation
            // date of the new employment row.
            if (FechaCierreProrroga.ToString() == "" || FechaCierreProrroga == DBNull.Value)
                throw new ApplicationException("Fecha Acto Administrativo Invalida, FechaActoAdministrativo=" + FechaCierreProrroga);
            else
                dtFechaCierreProrroga = (DateTime)FechaCierreProrroga;

            // Kept in an object field so it can go to the inserts unchanged, and unboxed as
            // decimal for the code and duplicate checks.
            if (CodActoAdministrativo.ToString() == "" || CodActoAdministrativo == DBNull.Value)
                throw new ApplicationException("Codigo de Acto Administrativo no existe, CodActoAadministrativo=" + CodActoAdministrativo);
            else
                oCodActoAdministrativo = (decimal)CodActoAdministrativo;

            if (FechaActoAdministrativo.ToString() == "" || FechaActoAdministrativo == DBNull.Value)
                throw new ApplicationException("Fecha Acto Administrativo Invalida, FechaActoAdministrativo=" + FechaActoAdministrativo);
            else
                dtFechaActoAdministrativo = (DateTime)FechaActoAdministrativo;

            if (NumeroActoAdministrativo.ToString() == "" || NumeroActoAdministrativo == DBNull.Value)
                throw new ApplicationException("Numero de Acto Administrativo Invalido, NumeroActoAdministrativo=" + NumeroActoAdministrativo);
            else
                oNumeroActoAdministrativo = (String)NumeroActoAdministrativo;

            // The posesion code, date and number feed only the Posesion columns of the new
            // employment row and the duplicate check on the current row.
            if (CodActoAdministrativoPos.ToString() == "" || CodActoAdministrativoPos == DBNull.Value)
                throw new ApplicationException("Codigo de Acto Administrativo no existe, CodActoAadministrativo=" + CodActoAdministrativoPos);
            else
                oCodActoAdministrativoPos = (decimal)CodActoAdministrativoPos;

            if (FechaActoAdministrativoPos.ToString() == "" || FechaActoAdministrativoPos == DBNull.Value)
                throw new ApplicationException("Fecha Acto Administrativo Invalida, FechaActoAdministrativo=" + FechaActoAdministrativoPos);
            else
                dtFechaActoAdministrativoPos = (DateTime)FechaActoAdministrativoPos;

            if (NumeroActoAdministrativoPos.ToString() == "" || NumeroActoAdministrativoPos == DBNull.Value)
                throw new ApplicationException("Numero de Acto Administrativo Invalido, NumeroActoAdministrativo=" + NumeroActoAdministrativoPos);
            else
                oNumeroActoAdministrativoPos = (String)NumeroActoAdministrativoPos;

            // Configuration values with fallbacks. Key 6009 (default "1") is passed to the
            // single-active-employment and situation-name lookups. Key 6077 (default "0") is the
            // novelty code written to the new detail. Key 6080 (default "6") is the retirement
            // cause stored on the new employment. Convert.ToDecimal throws FormatException if a
            // configured value is not numeric.
            sSituacionesAusencia = Motor.LeerConfiguracion(6009, "1");
            dCodVinculacionNovedad = Convert.ToDecimal(Motor.LeerConfiguracion(6077, "0"));
            oCodCausaRetiro = Convert.ToDecimal(Motor.LeerConfiguracion(6080, "6"));

            using (EvbeLio.PP.BD.VinculacionBD daVinculacion = new EvbeLio.PP.BD.VinculacionBD(Motor))
            {
                // Only the exact text "S" for key 1045 makes the insert require an active schedule
                // from CronogramaBD.ExisteActivo(1). Any other value inserts without that check.
                bool FunConcaVinAct = Motor.LeerConfiguracion(1045, "N") == "S";
                using (EvbeLio.PP.BD.ClasesGeneralesBD daClases = new EvbeLio.PP.BD.ClasesGeneralesBD(Motor))
                {
                    // Existence checks run first, so a bad employee or act code fails before the
                    // current employment is looked up.
                    if (!daClases.ValidarEmpleado(dCodEmpleado))
                        throw new ApplicationException(string.Format("El codigo del Empleado no existe, CodEmpleado={0} ", dCodEmpleado));

                    if (!ValidarCodActoAdministrativo((decimal)oCodActoAdministrativo))
                        throw new ApplicationException(string.Format("Codigo de Acto Administrativo Nombramiento no Valido, CodEmpleado={0} ", dCodEmpleado));

                    if (!ValidarCodActoAdministrativo((decimal)oCodActoAdministrativoPos))
                        throw new ApplicationException(string.Format("Codigo de Acto Administrativo Posesion no Valido, CodEmpleado={0} ", dCodEmpleado));

                    // Both act numbers are checked against the same stored pattern,
                    // PP/VIN/NUMACTOADMVO. Whatever PatronValidar throws is replaced by a fixed
                    // message naming the allowed characters, so the original error text does not
                    // reach the caller.
                    using (UtilHGPrc daValid = new UtilHGPrc(Motor))
                    {
                        try
                        {
                            daValid.PatronValidar(UtilHGPrc.CrearCodClavePatron("PP", "VIN", "NUMACTOADMVO", ""), oNumeroActoAdministrativo.ToString());
                        }
                        catch
                        {
                            throw new ApplicationException("Numero de Nombramiento NO valido, caracteres permitidos alfanumericos y los siguientes simbolos( - _ )");
                        }

                        try
                        {
                            daValid.PatronValidar(UtilHGPrc.CrearCodClavePatron("PP", "VIN", "NUMACTOADMVO", ""), oNumeroActoAdministrativoPos.ToString());
                        }
                        catch
                        {
                            throw new ApplicationException("Numero de Posesion NO valido, caracteres permitidos alfanumericos y los siguientes simbolos(- _ )");
                        }
                    }

                    // Takes the highest current employment number. An empty string from
                    // ValidarVinculacion stops the line, and the employment must also pass
                    // ExisteUnicaVinculacionActiva with the key 6009 situations.
                    dNumVinculacion = daVinculacion.ObtieneMaximaVinculacionActual(dCodEmpleado);
                    if (daVinculacion.ValidarVinculacion(dNumVinculacion) == "")
                        throw new ApplicationException(string.Format("No existe Vinculacion activa para el CodEmpleado={0} ", dCodEmpleado));

                    if (!daVinculacion.ExisteUnicaVinculacionActiva(dCodEmpleado, sSituacionesAusencia, dNumVinculacion))
                        throw new ApplicationException(string.Format("Situación de Comisión/Sanción/LicenciaNR para el CodEmpleado={0} ", dCodEmpleado));

                    // A result of -1 is reported together with the situation name that
                    // ObtieneNombreSituacion finds for the same key 6009 list.
                    if (dNumVinculacion.Equals(DBNull.Value) || dNumVinculacion == -1)
                    {
                        String NombreSituacion = daVinculacion.ObtieneNombreSituacion(dCodEmpleado, sSituacionesAusencia);
                        throw new ApplicationException(string.Format("No se encuentra vinculacion para CodEmpleado={0}  " +
                                                        "Presenta situacion = {1} y no tiene fecha de finalizacion del contrato.", dCodEmpleado, NombreSituacion));
                    }

                    // ClasesGeneralesBD checks the same employment number again before its rows
                    // are read.
                    if (!daClases.ValidarVinculacion(dNumVinculacion))
                        throw new ApplicationException(string.Format("La Vinculacion no existe, CodEmpleado={0} ", dCodEmpleado));

                    using (EvbeLio.PP.BD.VinculacionDetBD daVinculacionDet = new EvbeLio.PP.BD.VinculacionDetBD(Motor))
                    {

                        // Recorded as the creating user on both inserted rows.
                        sUsuario = Motor.Certificado.Usuario;

                        // The cast runs only for a stored value that is not DBNull. For DBNull
                        // both tests are false, because DBNull.ToString() is an empty string.
                        oFechaIniFrecuencia = daVinculacionDet.FechaInicioFrecuenciaXVinculacion(dNumVinculacion);

                        if (oFechaIniFrecuencia != DBNull.Value || oFechaIniFrecuencia.ToString() != "")
                            dtFechaIniFrecuencia = (DateTime)oFechaIniFrecuencia;

                        // Detail number of the current employment; 0 stops the line. This field is
                        // also the detail that ValidarFechasOcurrencia checks for taken
                        // liquidation dates, until the insert branches set it to 1.
                        dVinculacionDet = daVinculacionDet.ObtenerVinculacionDetalle(dNumVinculacion);
                        if (dVinculacionDet == 0)
                            throw new ApplicationException(string.Format("No se encuentra vinculacion Detalle para el CodEmpleado={0} ", dCodEmpleado));
                        
                        // Seleccionar fills DataSource, and Rows[0] is read after the existence
                        // checks above have passed.
                        daVinculacion.Seleccionar(dNumVinculacion);
                        VinculacionDs.Vinculacion_TPPDataTable dtVinculacion = (VinculacionDs.Vinculacion_TPPDataTable)daVinculacion.DataSource;
                        VinculacionDs.Vinculacion_TPPRow drDatosVinculacion = (VinculacionDs.Vinculacion_TPPRow)dtVinculacion.Rows[0];

                        // Clears the employment fields so no value from the previous line
                        // survives. With every field DBNull, each fill-in below copies its stored
                        // column whenever that column is not null.
                        oCodContinuidadMotivo = oCodEmpresaContinuidad = oContinuidadEmpresa = oContinuidadFecha = oNombramientoCodActoAdmin =
                            oNombramientoFecha = oNombramientoNumero = oPosesionCodActoAdministrativo = oPosesionFecha = oPosesionNumero =
                            oRetiroCodActoAdministrativo = oRetiroConfirmado = oRetiroFechaActoAdministrativo = oRetiroFechaLiq = oRetiroFecha =
                            oRetiroNumeroActoAdministrativo = DBNull.Value;

                        if (oCodContinuidadMotivo == DBNull.Value)
                            if (!drDatosVinculacion.IsCodContinuidadMotivoNull())
                                oCodContinuidadMotivo = drDatosVinculacion.CodContinuidadMotivo;

                        if (oCodEmpresaContinuidad == DBNull.Value)
                            if (!drDatosVinculacion.IsCodEmpresaContinuidadNull())
                                oCodEmpresaContinuidad = drDatosVinculacion.CodEmpresaContinuidad;

                        if (oContinuidadEmpresa == DBNull.Value)
                            if (!drDatosVinculacion.IsContinuidadEmpresaNull())
                                oContinuidadEmpresa = drDatosVinculacion.ContinuidadEmpresa;

                        if (oContinuidadFecha == DBNull.Value)
                            if (!drDatosVinculacion.IsContinuidadFechaNull())
                                oContinuidadFecha = drDatosVinculacion.ContinuidadFecha;

                        if (oNombramientoCodActoAdmin == DBNull.Value)
                            if (!drDatosVinculacion.IsNombramientoCodActoAdminNull())
                                oNombramientoCodActoAdmin = drDatosVinculacion.NombramientoCodActoAdmin;

                        if (oNombramientoFecha == DBNull.Value)
                            if (!drDatosVinculacion.IsNombramientoFechaNull())
                                oNombramientoFecha = drDatosVinculacion.NombramientoFecha;

                        if (oNombramientoNumero == DBNull.Value)
                            if (!drDatosVinculacion.IsNombramientoNumeroNull())
                                oNombramientoNumero = drDatosVinculacion.NombramientoNumero;

                        if (oPosesionCodActoAdministrativo == DBNull.Value)
                            if (!drDatosVinculacion.IsPosesionCodActoAdministrativoNull())
                                oPosesionCodActoAdministrativo = drDatosVinculacion.PosesionCodActoAdministrativo;

                        if (oPosesionFecha == DBNull.Value)
                            if (!drDatosVinculacion.IsPosesionFechaNull())
                                oPosesionFecha = drDatosVinculacion.PosesionFecha;

                        if (oPosesionNumero == DBNull.Value)
                            if (!drDatosVinculacion.IsPosesionNumeroNull())
                                oPosesionNumero = drDatosVinculacion.PosesionNumero;

                        if (oRetiroCodActoAdministrativo == DBNull.Value)
                            if (!drDatosVinculacion.IsRetiroCodActoAdministrativoNull())
                                oRetiroCodActoAdministrativo = drDatosVinculacion.RetiroCodActoAdministrativo;

                        if (oRetiroConfirmado == DBNull.Value)
                            if (!drDatosVinculacion.IsRetiroConfirmadoNull())
                                oRetiroConfirmado = drDatosVinculacion.RetiroConfirmado;

                        if (oRetiroFechaActoAdministrativo == DBNull.Value)
                            if (!drDatosVinculacion.IsRetiroFechaActoAdministrativoNull())
                                oRetiroFechaActoAdministrativo = drDatosVinculacion.RetiroFechaActoAdministrativo;

                        if (oRetiroFechaLiq == DBNull.Value)
                            if (!drDatosVinculacion.IsRetiroFechaLiqNull())
                                oRetiroFechaLiq = drDatosVinculacion.RetiroFechaLiq;

                        if (oRetiroFecha == DBNull.Value)
                            if (!drDatosVinculacion.IsRetiroFechaNull())
                                oRetiroFecha = drDatosVinculacion.RetiroFecha;

                        if (oRetiroNumeroActoAdministrativo == DBNull.Value)
                            if (!drDatosVinculacion.IsRetiroNumeroActoAdministrativoNull())
                                oRetiroNumeroActoAdministrativo = drDatosVinculacion.RetiroNumeroActoAdministrativo;

                        // Required typed columns are copied directly. A typed DateTime, decimal or
                        // string never equals DBNull.Value, so each of these copies runs. Both
                        // entry dates are replaced in the insert branches, after
                        // dtFechaIngresoEmpresa has been saved for the continuity date.
                        if (!drDatosVinculacion.FechaIngresoNomina.Equals(DBNull.Value))
                            dtFechaIngresoNomina = drDatosVinculacion.FechaIngresoNomina;

                        if (!drDatosVinculacion.FechaIngresoEmpresa.Equals(DBNull.Value))
                            dtFechaIngresoEmpresa = drDatosVinculacion.FechaIngresoEmpresa;

                        if (!drDatosVinculacion.FechaCreacion.Equals(DBNull.Value))
                            dtFechaCreacion = drDatosVinculacion.FechaCreacion;

                        if (!drDatosVinculacion.CodVinculacionCategoria.Equals(DBNull.Value))
                            dCodVinculacionCategoria = drDatosVinculacion.CodVinculacionCategoria;

                        // The new employment is always stored with state code 1, whatever the
                        // current row holds.
                        dCodVinculacionEstado = 1;

                        if (!drDatosVinculacion.CodVacacionesMetodo.Equals(DBNull.Value))
                            dCodVacacionesMetodo = drDatosVinculacion.CodVacacionesMetodo;

                        if (!drDatosVinculacion.CodCalendario.Equals(DBNull.Value))
                            dCodCalendario = drDatosVinculacion.CodCalendario;

                        if (!drDatosVinculacion.Continuidad.Equals(DBNull.Value))
                            sContinuidad = drDatosVinculacion.Continuidad;

                        if (!drDatosVinculacion.RetiroDesligar.Equals(DBNull.Value))
                            sRetiroDesligar = drDatosVinculacion.RetiroDesligar;

                        // Loads the current detail found above, whose stored values become the
                        // defaults for the new detail row.
                        daVinculacionDet.Seleccionar(dNumVinculacion, dVinculacionDet);
                        VinculacionDetDs.VinculacionDet_TPPDataTable dtVinculacionDet = (VinculacionDetDs.VinculacionDet_TPPDataTable)daVinculacionDet.DataSource;
                        VinculacionDetDs.VinculacionDet_TPPRow drDatosVinculacionDet = (VinculacionDetDs.VinculacionDet_TPPRow)dtVinculacionDet.Rows[0];

                        // Same reset for the detail fields. oFechaFin is set separately below.
                        // oNumeroActoAdministrativo is not reset, so it keeps the validated
                        // imported number and its fill-in further down never copies.
                        oBasicoEncargo = oCodAreaEducativa = oCodAreaEducativaTecnica = oCodEncargo = oCodNivelDicta = oCodSucursal =
                            oFechaActoAdministrativo = oFechaFinLiq = oFechaIniLiq = oFechaIni = oFechaLiqRetroActivo = oGradoEncargo = oObs =
                            oRefNumVinculacion = oRefVinculacionDet = oCodNivelEducacion = oCodOcurrencia = oCodOcurrenciaRef = oCodVinculacionTipo =
                            oRealVinculacionDet = oCodCentroCostoEncargo = oCodDependenciaEncargo = oOtraAreaEducativaTecnica = oManejaPuntos = DBNull.Value;

                        if (oBasicoEncargo == DBNull.Value)
                            if (!drDatosVinculacionDet.IsBasicoEncargoNull())
                                oBasicoEncargo = drDatosVinculacionDet.BasicoEncargo;

                        // Tests the method's CodActoAdministrativo argument rather than a field.
                        // That argument was required non-empty above, and it is the value the
                        // detail insert receives for the act code.
                        if (CodActoAdministrativo == DBNull.Value)
                            if (!drDatosVinculacionDet.IsCodActoAdministrativoNull())
                                CodActoAdministrativo = drDatosVinculacionDet.CodActoAdministrativo;

                        if (oCodAreaEducativa == DBNull.Value)
                            if (!drDatosVinculacionDet.IsCodAreaEducativaNull())
                                oCodAreaEducativa = drDatosVinculacionDet.CodAreaEducativa;

                        if (oCodAreaEducativaTecnica == DBNull.Value)
                            if (!drDatosVinculacionDet.IsCodAreaEducativaTecnicaNull())
                                oCodAreaEducativaTecnica = drDatosVinculacionDet.CodAreaEducativaTecnica;

                        if (oCodEncargo == DBNull.Value)
                            if (!drDatosVinculacionDet.IsCodEncargoNull())
                                oCodEncargo = drDatosVinculacionDet.CodEncargo;

                        if (oCodNivelDicta == DBNull.Value)
                            if (!drDatosVinculacionDet.IsCodNivelDictaNull())
                                oCodNivelDicta = drDatosVinculacionDet.CodNivelDicta;

                        if (oCodSucursal == DBNull.Value)
                            if (!drDatosVinculacionDet.IsCodSucursalNull())
                                oCodSucursal = drDatosVinculacionDet.CodSucursal;

                        // The stored act date copied here is replaced by the imported act date
                        // before the insert.
                        if (oFechaActoAdministrativo == DBNull.Value)
                            if (!drDatosVinculacionDet.IsFechaActoAdministrativoNull())
                                oFechaActoAdministrativo = drDatosVinculacionDet.FechaActoAdministrativo;

                        if (oFechaFinLiq == DBNull.Value)
                            if (!drDatosVinculacionDet.IsFechaFinLiqNull())
                                oFechaFinLiq = drDatosVinculacionDet.FechaFinLiq;

                        // The new detail row is always inserted with no end date.
                        oFechaFin = DBNull.Value;

                        // The stored liquidation start copied here, like the start date below, is
                        // replaced before the insert by the computed dtFechaIniLiq and the
                        // imported dtFechaIni.
                        if (oFechaIniLiq == DBNull.Value)
                            if (!drDatosVinculacionDet.IsFechaIniLiqNull())
                                oFechaIniLiq = drDatosVinculacionDet.FechaIniLiq;

                        if (oFechaIni == DBNull.Value)
                            if (!drDatosVinculacionDet.IsFechaIniNull())
                                oFechaIni = drDatosVinculacionDet.FechaIni;

                        if (oFechaLiqRetroActivo == DBNull.Value)
                            if (!drDatosVinculacionDet.IsFechaLiqRetroActivoNull())
                                oFechaLiqRetroActivo = drDatosVinculacionDet.FechaLiqRetroActivo;

                        if (oGradoEncargo == DBNull.Value)
                            if (!drDatosVinculacionDet.IsGradoEncargoNull())
                                oGradoEncargo = drDatosVinculacionDet.GradoEncargo;

                        if (oNumeroActoAdministrativo == DBNull.Value)
                            if (!drDatosVinculacionDet.IsNumeroActoAdministrativoNull())
                                oNumeroActoAdministrativo = drDatosVinculacionDet.NumeroActoAdministrativo;

                        if (oObs == DBNull.Value)
                            if (!drDatosVinculacionDet.IsObsNull())
                                oObs = drDatosVinculacionDet.Obs;

                        if (oRefNumVinculacion == DBNull.Value)
                            if (!drDatosVinculacionDet.IsRefNumVinculacionNull())
                                oRefNumVinculacion = drDatosVinculacionDet.RefNumVinculacion;

                        if (oRefVinculacionDet == DBNull.Value)
                            if (!drDatosVinculacionDet.IsRefVinculacionDetNull())
                                oRefVinculacionDet = drDatosVinculacionDet.RefVinculacionDet;

                        if (oCodNivelEducacion == DBNull.Value)
                            if (!drDatosVinculacionDet.IsCodNivelEducacionNull())
                                oCodNivelEducacion = drDatosVinculacionDet.CodNivelEducacion;

                        // Both occurrence codes reach the insert through ToString(), so a DBNull
                        // value becomes an empty string.
                        if (oCodOcurrencia == DBNull.Value)
                            if (!drDatosVinculacionDet.IsCodOcurrenciaNull())
                                oCodOcurrencia = drDatosVinculacionDet.CodOcurrencia;

                        if (oCodOcurrenciaRef == DBNull.Value)
                            if (!drDatosVinculacionDet.IsCodOcurrenciaRefNull())
                                oCodOcurrenciaRef = drDatosVinculacionDet.CodOcurrenciaRef;

                        // oCodVinculacionTipo and oRealVinculacionDet stay DBNull when their
                        // stored columns are null. The insert then casts them to decimal, which
                        // throws InvalidCastException inside the transaction block, so the current
                        // detail needs values in both.
                        if (oCodVinculacionTipo == DBNull.Value)
                            if (!drDatosVinculacionDet.IsCodVinculacionTipoNull())
                                oCodVinculacionTipo = drDatosVinculacionDet.CodVinculacionTipo;

                        if (oRealVinculacionDet == DBNull.Value)
                            if (!drDatosVinculacionDet.IsRealVinculacionDetNull())
                                oRealVinculacionDet = drDatosVinculacionDet.RealVinculacionDet;

                        if (oCodCentroCostoEncargo == DBNull.Value)
                            if (!drDatosVinculacionDet.IsCodCentroCostoEncargoNull())
                                oCodCentroCostoEncargo = drDatosVinculacionDet.CodCentroCostoEncargo;

                        if (oCodDependenciaEncargo == DBNull.Value)
                            if (!drDatosVinculacionDet.IsCodDependenciaEncargoNull())
                                oCodDependenciaEncargo = drDatosVinculacionDet.CodDependenciaEncargo;

                        if (oOtraAreaEducativaTecnica == DBNull.Value)
                            if (!drDatosVinculacionDet.IsOtraAreaEducativaTecnicaNull())
                                oOtraAreaEducativaTecnica = drDatosVinculacionDet.OtraAreaEducativaTecnica;

                        // Passed to the insert through ToString(), so a DBNull value becomes an
                        // empty string.
                        if (oManejaPuntos == DBNull.Value)
                            if (!drDatosVinculacionDet.IsManejaPuntosNull())
                                oManejaPuntos = drDatosVinculacionDet.ManejaPuntos;

                        // Required detail columns, from sCodCargoEmpresa through dHorasTrab, are
                        // copied directly and carry over unchanged to the new detail row.
                        if (!drDatosVinculacionDet.CodCargoEmpresa.Equals(DBNull.Value))
                            sCodCargoEmpresa = drDatosVinculacionDet.CodCargoEmpresa;

                        if (!drDatosVinculacionDet.CodCentroCosto.Equals(DBNull.Value))
                            sCodCentroCosto = drDatosVinculacionDet.CodCentroCosto;

                        if (!drDatosVinculacionDet.CodDependencia.Equals(DBNull.Value))
                            sCodDependencia = drDatosVinculacionDet.CodDependencia;

                        if (!drDatosVinculacionDet.Grado.Equals(DBNull.Value))
                            sGrado = drDatosVinculacionDet.Grado;

                        if (!drDatosVinculacionDet.CodEsquema.Equals(DBNull.Value))
                            dCodEsquema = drDatosVinculacionDet.CodEsquema;

                        if (!drDatosVinculacionDet.CodNivelContratacion.Equals(DBNull.Value))
                            dCodNivelContratacion = drDatosVinculacionDet.CodNivelContratacion;

                        if (!drDatosVinculacionDet.CodFrecuencia.Equals(DBNull.Value))
                            dCodFrecuencia = drDatosVinculacionDet.CodFrecuencia;

                        if (!drDatosVinculacionDet.CodDedicacionLaboral.Equals(DBNull.Value))
                            dCodDedicacionLaboral = drDatosVinculacionDet.CodDedicacionLaboral;

                        if (!drDatosVinculacionDet.Basico.Equals(DBNull.Value))
                            dBasico = drDatosVinculacionDet.Basico;

                        if (!drDatosVinculacionDet.CodTurno.Equals(DBNull.Value))
                            dCodTurno = drDatosVinculacionDet.CodTurno;

                        if (!drDatosVinculacionDet.CodSituacionLaboral.Equals(DBNull.Value))
                            dCodSituacionLaboral = drDatosVinculacionDet.CodSituacionLaboral;

                        if (!drDatosVinculacionDet.CodGrupoRiesgo.Equals(DBNull.Value))
                            dCodGrupoRiesgo = drDatosVinculacionDet.CodGrupoRiesgo;

                        if (!drDatosVinculacionDet.CodArea.Equals(DBNull.Value))
                            dCodArea = drDatosVinculacionDet.CodArea;

                        if (!drDatosVinculacionDet.CodCiudadUbicacionLaboral.Equals(DBNull.Value))
                            dCodCiudadUbicacionLaboral = drDatosVinculacionDet.CodCiudadUbicacionLaboral;

                        // The new detail row is always stored with record type 2.
                        dTipoReg = 2;

                        if (!drDatosVinculacionDet.HorasTrab.Equals(DBNull.Value))
                            dHorasTrab = drDatosVinculacionDet.HorasTrab;

                        // VinculacionPrc.ValidarFechasOcurrencia fills OcuMaxVinculacionAct by
                        // reference, starting from the imported start date. DateTime.Parse then
                        // turns that text into the liquidation start and throws FormatException if
                        // it stays empty.
                        String OcuMaxVinculacionAct = "";
                        using (VinculacionPrc daVinPrc = new VinculacionPrc(Motor))
                        {
                            daVinPrc.ValidarFechasOcurrencia(1, dCodEmpleado, drDatosVinculacion.CodVacacionesMetodo, dtFechaIni.ToShortDateString(), "I", 13,
                                                DBNull.Value, DBNull.Value, 0, ref OcuMaxVinculacionAct, 0);
                        }
                           
                        dtFechaIniLiq = DateTime.Parse(OcuMaxVinculacionAct);
                        // The date rules use strict less-than, so a date equal to the stored one
                        // passes. With a stored company entry on the 10th of a month, an imported
                        // start on the 10th is accepted and one on the 9th is rejected.
                        if (dtFechaIni < drDatosVinculacion.FechaIngresoEmpresa)
                            throw new ApplicationException(string.Format("Para la tabla Vinculacion_tpp la Fecha Inicial ingresada {0} debe ser mayor a la FechaIngresoEmpresa={1} ", dtFechaIni, drDatosVinculacion.FechaIngresoEmpresa));

                        if (dtFechaIni < drDatosVinculacionDet.FechaIni)
                            throw new ApplicationException(string.Format("Para la tabla VinculacionDet_tpp la Fecha Inicial ingresada {0} debe ser mayor a la FechaIngresoEmpresa={1} ", dtFechaIni, drDatosVinculacionDet.FechaIni));

                        // The computed liquidation start may not precede either the stored payroll
                        // entry or the current detail's liquidation start.
                        if (dtFechaIniLiq < drDatosVinculacion.FechaIngresoNomina)
                            throw new ApplicationException(string.Format("Para la tabla Vinculacion_tpp la Fecha Inicial Liquidacion ingresada {0} debe ser mayor a la FechaIngresoNomina={1} ", dtFechaIniLiq, drDatosVinculacion.FechaIngresoNomina));

                        if (dtFechaIniLiq < drDatosVinculacionDet.FechaIniLiq)
                            throw new ApplicationException(string.Format("Para la tabla VinculacionDet_tpp la Fecha Inicial Liquidacion ingresada {0} debe ser mayor a la FechaIniLiq={1} ", dtFechaIniLiq, drDatosVinculacionDet.FechaIniLiq));

                        // Any unconfirmed detail record on the current employment blocks the line.
                        if(daVinculacionDet.ConteoRegistrosNoConfirmados(dNumVinculacion) > 0)
                            throw new ApplicationException(string.Format("Existen registros no confirmados para el CodEmpleado={0} ", dCodEmpleado));

                        // Each duplicate check returns false only when every compared value equals
                        // the import. The line is therefore refused only when the current rows
                        // already show this same extension, created today with origin 15.
                        if (!ValidarDatosRepetidosVinculacion(drDatosVinculacion))
                            throw new ApplicationException(string.Format("Cambios no aplicados, Información ya registrada, CodEmpleado={0} ", dCodEmpleado));

                        if (!ValidarDatosRepetidosVinculacionDet(drDatosVinculacionDet))
                            throw new ApplicationException(string.Format("Cambios no aplicados, Información ya registrada, CodEmpleado={0} ", dCodEmpleado));                       
                       
                        

                        using (EvbeLio.AH.BD.CronogramaBD daCronograma = new EvbeLio.AH.BD.CronogramaBD(Motor))
                        {
                            // The pension-scheme flag is read once per instance and reused for
                            // later lines.
                            if (!esEsquemaPensionados.HasValue)
                                esEsquemaPensionados = PensionadoPrc.EsEsquemaPensionado(Motor);

                            // Both branches below build and insert the same rows. This one adds
                            // the active-schedule requirement and a second check of the
                            // appointment act code.
                            if (FunConcaVinAct)
                            {
                                if (daCronograma.ExisteActivo(1))
                                {
                                    // New employment number. Outside the pension scheme it is the
                                    // employee code alone when CalculaNumVinculacion returns 0;
                                    // otherwise that result is appended as text, so code 1234 with
                                    // result 2 gives 12342. The pension scheme uses
                                    // PensionadoPrc.ObtenerNumVinculacionNueva. The other fields
                                    // still hold current-employment data.
                                    if (!esEsquemaPensionados.Value)
                                        dNumVinculacion = daVinculacion.CalculaNumVinculacion(dCodEmpleado) == 0 ? dCodEmpleado : decimal.Parse(dCodEmpleado + daVinculacion.CalculaNumVinculacion(dCodEmpleado).ToString());
                                    else
                                        dNumVinculacion = PensionadoPrc.ObtenerNumVinculacionNueva(Motor, dCodEmpleado);

                                    if (!ValidarCodActoAdministrativo((decimal)oCodActoAdministrativo))
                                        throw new ApplicationException(string.Format("Codigo de Acto Administrativo Nombramiento no Valido, CodEmpleado={0} ", dCodEmpleado));

                                    // Saves the stored company entry date before it is
                                    // overwritten, because it becomes the continuity date below.
                                    // Swapping these two lines would make the continuity date
                                    // equal the new start.
                                    dtFechaIngresoEmpresaTemp = dtFechaIngresoEmpresa;
                                    dtFechaIngresoEmpresa = dtFechaIni;
                                    dtFechaIngresoNomina = dtFechaIniLiq;
                                    // The new row carries its own close: retirement confirmed on
                                    // the closing date, with the appointment act also recorded as
                                    // the retirement act.
                                    oRetiroConfirmado = "S";
                                    oRetiroFecha = dtFechaCierreProrroga;
                                    oRetiroFechaLiq = dtFechaCierreProrroga;
                                    oNombramientoCodActoAdmin = oCodActoAdministrativo;
                                    oNombramientoFecha = dtFechaActoAdministrativo;
                                    oNombramientoNumero = oNumeroActoAdministrativo;
                                    oRetiroCodActoAdministrativo = oCodActoAdministrativo;
                                    oRetiroFechaActoAdministrativo = dtFechaActoAdministrativo;
                                    oRetiroNumeroActoAdministrativo = oNumeroActoAdministrativo;
                                    oPosesionCodActoAdministrativo = oCodActoAdministrativoPos;
                                    oPosesionFecha = dtFechaActoAdministrativoPos;
                                    oPosesionNumero = oNumeroActoAdministrativoPos;
                                    // Continuity is marked "S" with motive 1 and the company from
                                    // key 6076, read with a null default.
                                    sContinuidad = "S";
                                    oContinuidadFecha = dtFechaIngresoEmpresaTemp;
                                    oCodContinuidadMotivo = 1;
                                    oCodEmpresaContinuidad = Motor.LeerConfiguracion(6076, null);
                                    // Origin 15 is written on both rows and is the value the
                                    // duplicate checks compare the stored Origen against.
                                    dOrigen = 15;

                                    // The novelty code from key 6077 must exist before anything is
                                    // written.
                                    if (!ValidaVinculacionNovedad(dCodVinculacionNovedad))
                                        throw new ApplicationException(string.Format("No existe Codigo de Novedad para el CodEmpleado={0} ", dCodEmpleado));

                                    // Overlap with earlier employments is checked only outside the
                                    // pension scheme and when key 133 is "N" in any letter case.
                                    // The checked span runs from the new company entry date to the
                                    // closing date.
                                    if (!esEsquemaPensionados.Value && string.Compare(Motor.LeerConfiguracion(133, "N"), "N", true) == 0)
                                    {
                                        Boolean ExisteVinculacionFechasCruzadas = daClases.ExisteVinculacionFechasCruzadas(dCodEmpleado, dtFechaIngresoEmpresa,
                                                                                    dtFechaCierreProrroga, "I", "");
                                        if (ExisteVinculacionFechasCruzadas)
                                            throw new ApplicationException("Las fechas se cruzan con vinculación anterior.");
                                    }
                                    // Detail dates and act date now take the import's values, and
                                    // the new detail is number 1 of the new employment.
                                    oFechaIni = dtFechaIni;
                                    oFechaIniLiq = dtFechaIniLiq;
                                    oFechaActoAdministrativo = dtFechaActoAdministrativo;
                                    dVinculacionDet = 1;
                                    oObs = "Registro Importado";

                                    // Both inserts share one transaction. Commit and rollback run
                                    // only while Motor reports an active transaction.
                                    try
                                    {
                                        Motor.BeginTransaction();
                                        daVinculacion.Insertar(dCodEmpleado, dNumVinculacion, dtFechaIngresoNomina, dtFechaIngresoEmpresa, dCodVinculacionCategoria,
                                            dCodVinculacionEstado, dCodVacacionesMetodo, dCodCalendario, oNombramientoCodActoAdmin, oNombramientoFecha, oNombramientoNumero,
                                            oPosesionCodActoAdministrativo, oPosesionFecha, oPosesionNumero, sContinuidad, oContinuidadEmpresa, oContinuidadFecha, oRetiroFecha,
                                            oRetiroFechaLiq, oRetiroCodActoAdministrativo, oRetiroFechaActoAdministrativo, oRetiroNumeroActoAdministrativo, oCodCausaRetiro,
                                            DateTime.Now, sUsuario, dOrigen, oDetOrigen, oDetOrigen2, oRetiroConfirmado, oCodContinuidadMotivo, oCodEmpresaContinuidad,
                                            oCodEmpresaTraslado, sRetiroDesligar, DBNull.Value, DBNull.Value, string.Empty, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value);
                                        // The detail's act columns get the method's raw
                                        // CodActoAdministrativo, FechaActoAdministrativo and
                                        // NumeroActoAdministrativo arguments, not the act fields.
                                        daVinculacionDet.Insertar(dCodEmpleado, dVinculacionDet, dNumVinculacion, oFechaIniLiq, oFechaFinLiq, oFechaLiqRetroActivo, oFechaIni, oFechaFin,
                                            dCodEsquema, sCodCargoEmpresa, dCodNivelContratacion, dCodFrecuencia, dCodDedicacionLaboral, sCodCentroCosto, dBasico, dCodTurno, dCodSituacionLaboral,
                                            oCodEncargo, oBasicoEncargo, dCodGrupoRiesgo, oCodSucursal, sCodDependencia, oManejaPuntos.ToString(), dCodVinculacionNovedad, dCodArea, dCodCiudadUbicacionLaboral,
                                            dTipoReg, oRefNumVinculacion, (decimal)oRealVinculacionDet, oRefVinculacionDet, oCodAreaEducativa, oCodAreaEducativaTecnica, oCodNivelEducacion, oCodNivelDicta,
                                            (decimal)oCodVinculacionTipo, oObs, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, DateTime.Now, sUsuario, dHorasTrab, dOrigen,
                                            oDetOrigen, oDetOrigen2, sGrado, oGradoEncargo, oOtraAreaEducativaTecnica, oCodDependenciaEncargo, oCodCentroCostoEncargo, oCodOcurrencia.ToString(),
                                            oCodOcurrenciaRef.ToString());

                                        if (Motor.TransaccionActiva)
                                            Motor.CommitTransaction();

                                    }
                                    catch (Exception ex)
                                    {
                                        // On any failure the transaction is rolled back if still
                                        // active. The error is rethrown as an ApplicationException
                                        // carrying only the message, so callers see neither the
                                        // original type nor its stack trace.
                                        if (Motor.TransaccionActiva)
                                            Motor.RollbackTransaction();

                                        throw new ApplicationException(ex.Message);
                                    }
                                }
                                else
                                {
                                    // Without an active schedule of type 1 the line is rejected
                                    // and nothing is written.
                                    throw new ApplicationException(string.Format("No existe un Cronograma Activo para este tipo de Novedad, sus datos no han sido cargados, CodEmpleado={0} ", dCodEmpleado));
                                }
                            }
                            else
                            {
                                // Same steps as the schedule branch, without the schedule check or
                                // the repeated act-code validation.
                                if (!esEsquemaPensionados.Value)
                                    dNumVinculacion = daVinculacion.CalculaNumVinculacion(dCodEmpleado) == 0 ? dCodEmpleado : decimal.Parse(dCodEmpleado + daVinculacion.CalculaNumVinculacion(dCodEmpleado).ToString());
                                else
                                    dNumVinculacion = PensionadoPrc.ObtenerNumVinculacionNueva(Motor, dCodEmpleado);

                                dtFechaIngresoEmpresaTemp = dtFechaIngresoEmpresa;
                                dtFechaIngresoEmpresa = dtFechaIni;
                                dtFechaIngresoNomina = dtFechaIniLiq;
                                oRetiroConfirmado = "S";
                                oRetiroFecha = dtFechaCierreProrroga;
                                oRetiroFechaLiq = dtFechaCierreProrroga;
                                oNombramientoCodActoAdmin = oCodActoAdministrativo;
                                oNombramientoFecha = dtFechaActoAdministrativo;
                                oNombramientoNumero = oNumeroActoAdministrativo;
                                oRetiroCodActoAdministrativo = oCodActoAdministrativo;
                                oRetiroFechaActoAdministrativo = dtFechaActoAdministrativo;
                                oRetiroNumeroActoAdministrativo = oNumeroActoAdministrativo;
                                oPosesionCodActoAdministrativo = oCodActoAdministrativoPos;
                                oPosesionFecha = dtFechaActoAdministrativoPos;
                                oPosesionNumero = oNumeroActoAdministrativoPos;
                                sContinuidad = "S";
                                oContinuidadFecha = dtFechaIngresoEmpresaTemp;
                                oCodContinuidadMotivo = 1;
                                oCodEmpresaContinuidad = Motor.LeerConfiguracion(6076, null);
                                dOrigen = 15;

                                if (!ValidaVinculacionNovedad(dCodVinculacionNovedad))
                                    throw new ApplicationException(string.Format("No existe Codigo de Novedad para el CodEmpleado={0} ", dCodEmpleado));

                                if (!esEsquemaPensionados.Value && string.Compare(Motor.LeerConfiguracion(133, "N"), "N", true) == 0)
                                {
                                    Boolean ExisteVinculacionFechasCruzadas = daClases.ExisteVinculacionFechasCruzadas(dCodEmpleado, dtFechaIngresoEmpresa,
                                                                                dtFechaCierreProrroga, "I", "");
                                    if (ExisteVinculacionFechasCruzadas)
                                        throw new ApplicationException("Las fechas se cruzan con vinculación anterior.");
                                }

                                oFechaIni = dtFechaIni;
                                oFechaIniLiq = dtFechaIniLiq;
                                oFechaActoAdministrativo = dtFechaActoAdministrativo;
                                dVinculacionDet = 1;
                                oObs = "Registro Importado";

                                try
                                {
                                    Motor.BeginTransaction();
                                    
                                    daVinculacion.Insertar(dCodEmpleado, dNumVinculacion, dtFechaIngresoNomina, dtFechaIngresoEmpresa, dCodVinculacionCategoria,
                                        dCodVinculacionEstado, dCodVacacionesMetodo, dCodCalendario, oNombramientoCodActoAdmin, oNombramientoFecha, oNombramientoNumero,
                                        oPosesionCodActoAdministrativo, oPosesionFecha, oPosesionNumero, sContinuidad, oContinuidadEmpresa, oContinuidadFecha, oRetiroFecha,
                                        oRetiroFechaLiq, oRetiroCodActoAdministrativo, oRetiroFechaActoAdministrativo, oRetiroNumeroActoAdministrativo, oCodCausaRetiro,
                                        DateTime.Now, sUsuario, dOrigen, oDetOrigen, oDetOrigen2, oRetiroConfirmado, oCodContinuidadMotivo, oCodEmpresaContinuidad,
                                        oCodEmpresaTraslado, sRetiroDesligar, DBNull.Value, DBNull.Value, string.Empty, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value);

                                    daVinculacionDet.Insertar(dCodEmpleado, dVinculacionDet, dNumVinculacion, oFechaIniLiq, oFechaFinLiq, oFechaLiqRetroActivo, oFechaIni, oFechaFin,
                                        dCodEsquema, sCodCargoEmpresa, dCodNivelContratacion, dCodFrecuencia, dCodDedicacionLaboral, sCodCentroCosto, dBasico, dCodTurno, dCodSituacionLaboral,
                                        oCodEncargo, oBasicoEncargo, dCodGrupoRiesgo, oCodSucursal, sCodDependencia, oManejaPuntos.ToString(), dCodVinculacionNovedad, dCodArea, dCodCiudadUbicacionLaboral,
                                        dTipoReg, oRefNumVinculacion, (decimal)oRealVinculacionDet, oRefVinculacionDet, oCodAreaEducativa, oCodAreaEducativaTecnica, oCodNivelEducacion, oCodNivelDicta,
                                        (decimal)oCodVinculacionTipo, oObs, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, DateTime.Now, sUsuario, dHorasTrab, dOrigen,
                                        oDetOrigen, oDetOrigen2, sGrado, oGradoEncargo, oOtraAreaEducativaTecnica, oCodDependenciaEncargo, oCodCentroCostoEncargo, oCodOcurrencia.ToString(),
                                        oCodOcurrenciaRef.ToString());

                                    if (Motor.TransaccionActiva)
                                        Motor.CommitTransaction();
                                }
                                catch (Exception ex)
                                {
                                    if (Motor.TransaccionActiva)
                                        Motor.RollbackTransaction();

                                    throw new ApplicationException(ex.Message);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the first liquidation start, on or after the starting date, that passes the
        /// schedule check and is not already used by a detail. The search uses NumVinculacion and
        /// the dVinculacionDet field, so it depends on the detail number set by the last processed
        /// line. The result comes back through FechaIniLiq.
        /// </summary>
        public void ValidarFechasOcurrencia(decimal NumVinculacion, DateTime FechaIni, decimal Frecuencia, ref DateTime FechaIniLiq)
        {
            Boolean ValidarFechasOcurrencia = false;
            Boolean RevisionCronograma = false;
            DateTime FechaIniFrecuencia;

            VinculacionDetPrc daVinDetPrc = new VinculacionDetPrc(Motor);

            try
            {
                // When VinculacionDetPrc sets the flag, the search starts at the frequency's own
                // start date; otherwise it starts at the given FechaIni.
                daVinDetPrc.ValidarFechasOcurrencia(FechaIni, Frecuencia, ref ValidarFechasOcurrencia);

                if (ValidarFechasOcurrencia)
                {
                    FechaIniFrecuencia = daVinDetPrc.ObtenerFechaIniFrecuenciaXFrecuencia(Frecuencia);
                }
                else
                {
                    FechaIniFrecuencia = FechaIni;
                }
                using (VinculacionDetBD daVinDetBD = new VinculacionDetBD(Motor))
                {
                    // Each pass lets ValidarCronograma move the date, then asks whether a detail
                    // already has that liquidation start; if so, the next day is tried. Starting
                    // on the 5th with details on the 5th and 6th and no schedule move, the loop
                    // ends on the 7th. It stops only when a free date is found.
                    while (!RevisionCronograma)
                    {
                        DateTime tmpFechaRevision;
                        daVinDetPrc.ValidarCronograma("15", true, false, FechaIniFrecuencia, Frecuencia, out tmpFechaRevision);
                        if (tmpFechaRevision != FechaIniFrecuencia)
                            FechaIniFrecuencia = tmpFechaRevision;
                        if (!daVinDetBD.ExisteFechaIniliq(NumVinculacion, dVinculacionDet, FechaIniFrecuencia.ToShortDateString()))
                            RevisionCronograma = true;
                        else
                            FechaIniFrecuencia = FechaIniFrecuencia.AddDays(1);
                    }                        

                }

                FechaIniLiq = FechaIniFrecuencia;
                if (FechaIniLiq.ToShortDateString() == "")
                    throw new ApplicationException("Error al calcular FechaIniLiq");
            }
            finally
            {
                // VinculacionDetPrc is created outside a using block, so it is disposed here even
                // when the search throws.
                if (daVinDetPrc != null)
                    daVinDetPrc.Dispose();
            }
        }

        /// <summary>
        /// Returns true as soon as one value differs from the import, and false only when all
        /// match. Dates are compared as short date strings, so time of day is ignored.
        /// FechaCreacion matches only if the stored row was created today.
        /// </summary>
        public Boolean ValidarDatosRepetidosVinculacion(EvbeLio.PP.BD.VinculacionDs.Vinculacion_TPPRow drDatosVinculacion)
        {
            if (drDatosVinculacion.FechaIngresoEmpresa.ToShortDateString() != dtFechaIni.ToShortDateString())
                return true;
            else if(drDatosVinculacion.FechaIngresoNomina.ToShortDateString() != dtFechaIniLiq.ToShortDateString())
                return true;
            else if (drDatosVinculacion.RetiroFecha.ToShortDateString() != dtFechaCierreProrroga.ToShortDateString())
                return true;
            else if (drDatosVinculacion.RetiroFechaLiq.ToShortDateString() != dtFechaCierreProrroga.ToShortDateString())
                return true;
            else if (drDatosVinculacion.NombramientoFecha.ToShortDateString() != dtFechaActoAdministrativo.ToShortDateString())
                return true;
            else if (drDatosVinculacion.NombramientoNumero != oNumeroActoAdministrativo.ToString())
                return true;
            else if (drDatosVinculacion.NombramientoCodActoAdmin != (decimal)oCodActoAdministrativo)
                return true;
            else if (drDatosVinculacion.PosesionFecha.ToShortDateString() != dtFechaActoAdministrativoPos.ToShortDateString())
                return true;
            else if (drDatosVinculacion.PosesionNumero != oNumeroActoAdministrativoPos.ToString())
                return true;
            else if (drDatosVinculacion.PosesionCodActoAdministrativo != (decimal)oCodActoAdministrativoPos)
                return true;
            else if(drDatosVinculacion.FechaCreacion.ToShortDateString() != DateTime.Now.ToShortDateString())
                return true;
            else if (drDatosVinculacion.Origen != 15)
                return true;
            else
                return false;                      
        }

        /// <summary>
        /// Detail version of the same test. It compares start and liquidation dates, novelty code,
        /// act date, number and code, creation date and origin.
        /// </summary>
        public Boolean ValidarDatosRepetidosVinculacionDet(EvbeLio.PP.BD.VinculacionDetDs.VinculacionDet_TPPRow drDatosVinculacionDet)
        {
            if (drDatosVinculacionDet.FechaIni.ToShortDateString() != dtFechaIni.ToShortDateString())
                return true;
            else if (drDatosVinculacionDet.FechaIniLiq.ToShortDateString() != dtFechaIniLiq.ToShortDateString())
                return true;
            else if (drDatosVinculacionDet.CodVinculacionNovedad != dCodVinculacionNovedad)
                return true;
            else if (drDatosVinculacionDet.FechaActoAdministrativo.ToShortDateString() != dtFechaActoAdministrativo.ToShortDateString())
                return true;
            else if (drDatosVinculacionDet.NumeroActoAdministrativo != oNumeroActoAdministrativo.ToString())
                return true;
            else if (drDatosVinculacionDet.CodActoAdministrativo != (decimal)oCodActoAdministrativo)
                return true;
            else if (drDatosVinculacionDet.FechaCreacion.ToShortDateString() != DateTime.Now.ToShortDateString())
                return true;
            else if (drDatosVinculacionDet.Origen != 15)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Opens a short-lived VinculacionDetBD for one lookup of the novelty code.
        /// </summary>
        public Boolean ValidaVinculacionNovedad(decimal CodVinculacionNovedadActiva)
        {
            using (EvbeLio.PP.BD.VinculacionDetBD vdBD = new EvbeLio.PP.BD.VinculacionDetBD(Motor))
            {
                return vdBD.ValidaVinculacionNovedad(CodVinculacionNovedadActiva);
            }
        }

        /// <summary>
        /// Same one-lookup pattern, used for both the appointment and the posesion act codes.
        /// </summary>
        public Boolean ValidarCodActoAdministrativo(decimal CodActoAdministrativo)
        {
            using (EvbeLio.PP.BD.VinculacionDetBD vdBD = new EvbeLio.PP.BD.VinculacionDetBD(Motor))
            {
                return vdBD.ValidaCodActoAdministrativo(CodActoAdministrativo);
            }
        }

        #endregion

        #region IArchivoImportacion Members
        /// <summary>
        /// Null until the first line reaches the insert step, then holds
        /// PensionadoPrc.EsEsquemaPensionado for the life of the instance.
        /// </summary>
        private Boolean? esEsquemaPensionados = null;

        /// <summary>
        /// Converts one delimited record and imports it. The record must have more than one field,
        /// and exactly as many fields as Columna nodes under the first Estructura element. Only
        /// action "I" with bit 1 set in Opciones does any work; other actions return without
        /// effect.
        /// </summary>
        public void Procesar(string ParamXML, bool FlagTransaccion)
        {
            int i = 0, j = 0;
            ParamProcesar ParamPr = (ParamProcesar)Xml.Deserializar(typeof(ParamProcesar), ParamXML);

            object[] vlRegistro = ParamPr.Registro.Split(Convert.ToChar(ParamPr.Separador));
            object[] vlCampos = new object[vlRegistro.Length];

            // GetUpperBound(0) is 0 when the split yields one field, which happens when the
            // separator does not occur in the record.
            i = vlRegistro.GetUpperBound(0);
            if (i == 0)
                throw new ApplicationException("Al parecer no tiene la estructura  correcta o Separador Incorrecto");

            // Only the first Estructura element's Columna nodes are counted and named.
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(ParamPr.EstructuraXML);
            XmlNode aNodo = xmlDoc.GetElementsByTagName("Estructura")[0];
            XmlNodeList aNodos = aNodo.SelectNodes("Columna");
            XmlNode eNodo;
            String vaNombre;

            String FlagCodEmpleado = "";

            if (vlRegistro.Length != aNodos.Count)
                throw new ApplicationException(string.Format("Numero de Campos Requeridos'{0}' Numero de Campos del Registro '{1}'", aNodos.Count, vlRegistro.Length));

            switch (ParamPr.Accion)
            {
                case "I":
                    if ((ParamPr.Opciones & 1) == 1)
                    {
                        // Checks the first field against the previous line's employee before any
                        // field is converted.
                        ValidarTransaccion(vlRegistro[0].ToString(), FlagTransaccion);

                        // Fields are converted in column order. Once a CODEMPLEADO column is
                        // reached, its raw value goes to the validator for that column and every
                        // later one; earlier columns receive an empty string.
                        for (j = 0; j < vlRegistro.Length; j++)
                        {
                            eNodo = aNodo.SelectNodes("Columna")[j];
                            vaNombre = eNodo.Attributes["name"].InnerText;

                            if (vaNombre == "CODEMPLEADO")
                                FlagCodEmpleado = vlRegistro[j].ToString();

                            vlCampos[j] = Herramientas.ValidarxEstrucXML2(ParamPr.EstructuraXML, j, vlRegistro[j].ToString(), FlagCodEmpleado);
                        }

                        // Positions 0 to 8 map to the parameters in order: employee code, start
                        // date and closing date, then the appointment and posesion act codes,
                        // dates and numbers. Columns beyond the ninth are converted but not passed
                        // on.
                        BProcesarLineaSPImportarDependencia(vlCampos[0], vlCampos[1], vlCampos[2], vlCampos[3], vlCampos[4], vlCampos[5], vlCampos[6], vlCampos[7], vlCampos[8], ParamPr.Peticion);
                    }
                    break;
                case "U":
                    break;
                case "D":
                    break;
                case "E":
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Providers other than SqlClient get a transaction begun on every call. A line for the
        /// same employee as the previous line is refused when FlagTransaccion is false. Otherwise
        /// sFlagCodEmpleado is set to this employee for the next call.
        /// </summary>
        public void ValidarTransaccion(String CodEmpleado, bool FlagTransaccion)
        {
            if (Motor.Certificado.ProveedorBD != EnumProveedorBD.SqlClient)
                Motor.BeginTransaction();

            if (sFlagCodEmpleado == CodEmpleado && !FlagTransaccion)
                throw new ApplicationException("Rechazo. Por Registros Anteriores con error del Mismo Empleado");

            if (sFlagCodEmpleado != CodEmpleado)
                FlagTransaccion = true;

            sFlagCodEmpleado = CodEmpleado;
        }

        /// <summary>
        /// Employee code from the previous ValidarTransaccion call, kept across lines on this
        /// instance and starting as the text "Initial".
        /// </summary>
        public string sFlagCodEmpleado = "Initial";

        #endregion
    }
}
