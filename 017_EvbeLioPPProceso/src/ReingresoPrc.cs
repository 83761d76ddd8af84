/*
 * Creates new employment records for employees from their latest existing ones, dated at a given
 * re-entry date. ProcesoReingreso takes either one employee or an uploaded file. ProcesarLinea
 * validates each file line against the column structure set in the constructor. Every employee
 * ends up in ProcesarEmpleado, which reads the previous link header, its latest detail and the
 * fund rows, applies configuration-driven overrides, and then writes new header, detail and fund
 * records in one transaction. The instance fields lSecDetalle, dTotal and lCodProcesoEstado are
 * shared by all methods and feed progress reports; failures are written to the same status record
 * with state "E" and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EVROLIN.HG.Comun;
using EvbeLio.PP.Modelo;
using System.IO;
using System.Data;
using EvbeLio.PP.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// The counters below start at zero with each new instance and are only changed by the methods
    /// of this class, so progress figures depend on how many calls were already made on the same
    /// instance.
    /// </summary>
    public class ReingresoPrc : BasePrc
    {
        /// <summary>
        /// Holds the column structure that ProcesarLinea passes to the validator for each field of
        /// a file line.
        /// </summary>
        private ParamProcesar Param = new ParamProcesar();
        private Validar Herramientas = new Validar();
        /// <summary>
        /// Expected layout of a file line, by position: employee code (decimal, required), date
        /// (required), position code (string, optional) and basic amount (decimal, optional).
        /// </summary>
        string ParamXML = @"<Estructura xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance""><Columna name=""CODEMPLEADO"" type=""Decimal"" nullable=""0"" /><Columna name=""FECHA"" type=""DateTime"" nullable=""0"" /><Columna name=""CODPOSICION"" type=""String"" nullable=""1"" /><Columna name=""BASICO"" type=""Decimal"" nullable=""1"" /></Estructura>";
        /// <summary>
        /// Sequence number of the employee being processed; it is the numerator of the progress
        /// percentage in EstadoProceso.
        /// </summary>
        long lSecDetalle;
        /// <summary>
        /// Status record id supplied by the caller; every EstadoSet call in this class writes to
        /// it, both for progress ("P") and for errors ("E").
        /// </summary>
        long lCodProcesoEstado;
        string sMsg;
        /// <summary>
        /// Expected number of employees, used as the denominator of the progress percentage. It is
        /// decimal, so a value such as 3 of 8 gives 37.5 rather than a truncated integer.
        /// </summary>
        decimal dTotal;

        public ReingresoPrc(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD)
        {
            // The structure is assigned once here and read on every line, so ProcesarLinea depends
            // on the constructor having run.
            Param.EstructuraXML = ParamXML;
        }

        /// <summary>
        /// Method "1" processes the single employee in the model, "2" processes every line of the
        /// uploaded file, and any other value or a null model throws ApplicationException before
        /// anything is written.
        /// </summary>
        public async Task ProcesoReingreso(Reingreso_MPP model, long CodProcesoEstado)
        {
            if (model != null)
            {
                lCodProcesoEstado = CodProcesoEstado;

                if (model.SeleccionMetodo.Equals("1")) //Ingreso individual
                {
                    // For a single employee on a fresh instance this makes the sequence 1 and the
                    // total 1, so the progress report shows 100.
                    lSecDetalle++;
                    dTotal = 1;
                    await ProcesarEmpleado(Convert.ToDecimal(model.CODEMPLEADO), Fecha.ParseFecha(model.FECHA));
                }
                else if (model.SeleccionMetodo.Equals("2")) // Ingreso Masivo
                {
                    if (model.Archivo != null && model.Archivo.ContentLength > 0)
                    {
                        string linea;
                        // The first pass only counts lines, including a header line and blank
                        // lines. ProcesarLinea later subtracts the header from the total.
                        using (StreamReader streamReader = new StreamReader(model.Archivo.InputStream))
                        {
                            while ((linea = streamReader.ReadLine()) != null)
                            {
                                dTotal++;

                            }
                            // Rewinds the upload so the second reader starts at the first line
                            // again; this needs a seekable stream. The second reader is opened
                            // inside the first using block, so the stream is still open when it is
                            // read again.
                            model.Archivo.InputStream.Position = 0;

                            using (StreamReader streamReader2 = new StreamReader(model.Archivo.InputStream))
                            {
                                while ((linea = streamReader2.ReadLine()) != null)
                                {
                                    // Lines are awaited one after another. An exception on any
                                    // line stops the remaining lines, while employees already
                                    // committed stay committed.
                                    await ProcesarLinea(linea.Trim());
                                }
                            }
                        }
                    }
                    else
                        throw new ApplicationException("El archivo se selecionado no contiene información");
                }
                else
                    throw new ApplicationException("Metodo de proceso incorrecto");
            }
            else
                throw new ApplicationException("Sin datos para procesar");
        }

        private async Task ProcesarLinea(string sLinea)
        {
            
            // Fields are separated by ';'. A line whose first field is exactly "CODEMPLEADO" is
            // treated as a header and skipped.
            string[] oCampos = sLinea.Split(';');
            if (!oCampos[0].Equals("CODEMPLEADO"))
            {
                int iPos = 0;
                int iColumna = 0;
                object[] oCamposSalida = new object[oCampos.Length];

                try
                {
                    // Each field is validated by its position against the XML structure. The first
                    // failure is recorded on the status record with the full exception text and
                    // then rethrown, so the whole file run stops at that line.
                    for (iColumna = 0; iColumna <= oCampos.Length - 1; iColumna++)
                    {
                        oCamposSalida[iColumna] = Herramientas.ValidarxEstrucXML2(Param.EstructuraXML, iColumna, oCampos[iColumna].ToString(), "");
                    }

                }
                catch (Exception ex)
                {
                    using (ProcesoEstadoPrc ProcesoEstado = new ProcesoEstadoPrc(Motor))
                        ProcesoEstado.EstadoSet(lCodProcesoEstado, "E", ex.ToString(), 0);
                    throw;
                }
                // The sequence advances only for data lines, keeping it in step with dTotal once
                // the header has been subtracted.
                lSecDetalle++;
                // The line must have at least four fields for these indexes. Empty position and
                // basic fields become null, so ProcesarEmpleado keeps the values already stored
                // for the employee.
                await ProcesarEmpleado(Convert.ToDecimal(oCampos[0]), Fecha.ParseFecha(oCampos[1]), !oCampos[2].Equals("") ? oCampos[2] : null, !oCampos[3].Equals("") ? oCampos[3] : null);
            }
            else
                dTotal--;
        }

        /// <summary>
        /// Builds one employee's new records: it finds the last link number, loads that link's
        /// header row and latest detail, loads the fund rows, and then inserts copies dated at
        /// Fecha. Optional arguments come only from file lines; the single-employee path leaves
        /// them null.
        /// </summary>
        private async Task ProcesarEmpleado(decimal CodEmpleado, DateTime Fecha, object oCodPosicion = null, object oBasico = null)
        {
            VinculacionDet_MPP vinculacionDet;
            List<DataRow> ultimosPorFondo = null;
            string CodPosicion = "";
            decimal dUltimaVinculacion;

            using (VinculacionBD bdVinculacion = new VinculacionBD(Motor))
            {
                dUltimaVinculacion = Convert.ToDecimal(bdVinculacion.ObtenerUltimaVinculacion(CodEmpleado));
            }

            VinculacionDs.Vinculacion_TPPDataTable dtDatos;
            using (VinculacionPrc prcVinculacion = new VinculacionPrc(Motor))
            {
                dtDatos = prcVinculacion.Seleccionar(dUltimaVinculacion);
            }

            using (VinculacionDetPrc vinculacionDetPrc = new VinculacionDetPrc(Motor))
            {
                vinculacionDet = vinculacionDetPrc.SeleccionarUltimaVincDetExistente(dUltimaVinculacion);
            }

            DataTable dataFondos;
            using (FondoXEmpleadoBD dbFondoXEmpleado = new FondoXEmpleadoBD(Motor))
            {
                dataFondos = dbFondoXEmpleado.ObtenerFondoEmpleado(CodEmpleado);
            }

            // Takes the first row of the link header, so the selection must return at least one
            // row.
            VinculacionDs.Vinculacion_TPPRow drDato = (VinculacionDs.Vinculacion_TPPRow)dtDatos.Rows[0];
            // Keeps this employee's fund rows whose disaffiliation date is on or after the end
            // date of the last detail. A row with a null disaffiliation date compares as false and
            // is dropped. Within each fund, the row with the latest disaffiliation date is kept,
            // and the later affiliation date breaks a tie.
            if (!dataFondos.Equals(null))
                ultimosPorFondo = dataFondos.AsEnumerable()
                .Where(row => row.Field<decimal>("CodEmpleado") == CodEmpleado && row.Field<DateTime?>("FechaDesafiliacion") >= vinculacionDet.FECHAFIN)
                .GroupBy(row => row.Field<decimal>("CodFondo"))
                .Select(g => g.OrderByDescending(r => r.Field<DateTime>("FechaDesafiliacion")).ThenByDescending(r => r.Field<DateTime>("FechaAfiliacion")).First())
                .ToList();

            try
            {
                if (!drDato.Equals(null) && !vinculacionDet.Equals(null) && !ultimosPorFondo.Equals(null))
                {
                    string sFeRetiro = null;
                    // The header row is changed in memory to carry the new entry date before
                    // InsertarVinculacion reads it.
                    drDato.FechaIngresoNomina = Fecha;

                    // Configuration 6268 is read as "flag,months". With "S,6" the retirement date
                    // becomes Fecha plus six months. The default "N,0", or any flag other than
                    // "S", leaves sFeRetiro null, and InsertarVinculacion then blanks every
                    // retirement field.
                    string[] _ContratoTerminoFijo = Motor.LeerConfiguracion(6268, "N,0").Split(',');
                    if (_ContratoTerminoFijo[0].Equals("S"))
                    {
                        drDato.RetiroFecha = Fecha.AddMonths(Convert.ToInt32(_ContratoTerminoFijo[1]));
                        sFeRetiro = drDato.RetiroFecha.ToShortDateString();
                    }

                    // The copied detail starts on the new date; InsertarDetVinculacion reads
                    // FECHAINI from this object.
                    vinculacionDet.FECHAINI = Fecha;
                    // The basic amount from the file replaces the stored one only when
                    // configuration 1017 is "S" and the file value is not blank.
                    if (Motor.LeerConfiguracion(1017, "N").Equals("S"))
                        if (oBasico != null)
                            if (!string.IsNullOrWhiteSpace(oBasico.ToString()))
                                vinculacionDet.BASICO = Convert.ToDecimal(oBasico.ToString());

                    // By default the position code is taken from the existing detail row.
                    // Configuration 6500 set to "S" lets a non-blank file value replace it.
                    CodPosicion = Motor.LeerEscalar($"SELECT CodPosicion FROM VinculacionDet_TPP Where CodEmpleado={CodEmpleado} AND NUMVINCULACION={vinculacionDet.NUMVINCULACION} AND VINCULACIONDET={vinculacionDet.VINCULACIONDET}")?.ToString();
                    if (Motor.LeerConfiguracion(6500, "N").Equals("S"))
                        if (oCodPosicion != null)
                            if (!string.IsNullOrWhiteSpace(oCodPosicion.ToString()))
                                CodPosicion = oCodPosicion.ToString();

                    try
                    {
                        // Header, detail and fund inserts share one transaction, so a failure in
                        // any of them rolls back all three for this employee.
                        Motor.BeginTransaction();
                        InsertarVinculacion(drDato, sFeRetiro);
                        InsertarDetVinculacion(vinculacionDet, CodPosicion);
                        foreach (DataRow item in ultimosPorFondo)
                        {
                            InsertarFondosEmpleado(item.Field<decimal>("CodEmpleado"), item.Field<decimal>("CodFondo"), item.Field<decimal>("CodFondoTipo"), Fecha.ToShortDateString());
                        }
                        if (Motor.TransaccionActiva)
                            Motor.CommitTransaction();

                        // Progress is reported only after the commit. If reporting fails, the
                        // TransaccionActiva check skips the rollback, and the error is still
                        // reported below as a processing failure.
                        EstadoProceso(CodEmpleado);
                    }
                    catch (Exception ex)
                    {
                        if (Motor.TransaccionActiva)
                            Motor.RollbackTransaction();
                        // The message is prefixed with the employee code so the status record
                        // shows which employee of a file failed.
                        sMsg = "CodEmpleado " + CodEmpleado + ", Se presento un error procesando información de Vinculación, Vinculacion Detalle o Fondos \r\n " + ex.Message;
                        throw new ApplicationException(sMsg);
                    }
                }
                else
                    throw new ApplicationException("CodEmpleado " + CodEmpleado + ", Sin Datos de Vinculación, Vinculacion Detalle o Fondos ");
            }
            catch (Exception ex)
            {
                // Both the missing-data case and insert failures end here. Only the message is
                // stored, not the full exception text as in ProcesarLinea, and the exception is
                // rethrown so the caller stops.
                using (ProcesoEstadoPrc ProcesoEstado = new ProcesoEstadoPrc(Motor))
                    ProcesoEstado.EstadoSet(lCodProcesoEstado, "E", ex.Message.ToString(), 0);
                throw;
            }

        }
        
        /// <summary>
        /// Turns each column of the header row into text, using an empty string where the column is
        /// DBNull. The retirement cause, act and confirmation are sent only when a retirement date
        /// was computed; otherwise they are blanked even if the stored row has values.
        /// </summary>
        private void InsertarVinculacion(VinculacionDs.Vinculacion_TPPRow drDato, string FechaRetiro)
        {            
            string sCodEmpleado = !Convert.IsDBNull(drDato["CodEmpleado"]) ? drDato.CodEmpleado.ToString() : "";
            string sFechaIngresoNomina = !Convert.IsDBNull(drDato["FechaIngresoNomina"]) ? drDato.FechaIngresoNomina.ToShortDateString() : "";
            string sNombramientoCodActoAdmin, fNombramientoFecha, sNombramientoNumero, sPosesionCodActoAdministrativo, fPosesionFecha, sPosesionNumero, sContinuidad, sContinuidadEmpresa, fContinuidadFecha, fRetiroFecha, fCodCausaRetiro, fRetiroCodActoAdministrativo, fRetiroFechaActoAdministrativo, fRetiroNumeroActoAdministrativo, fRetiroConfirmado, fCodContinuidadMotivo, fCodEmpresaContinuidad, fCodVinculacionCategoria;
            string sCodVacacionesMetodo = !Convert.IsDBNull(drDato["CodVacacionesMetodo"]) ? drDato.CodVacacionesMetodo.ToString() : "";
            sNombramientoCodActoAdmin = !Convert.IsDBNull(drDato["NombramientoCodActoAdmin"]) ? drDato.NombramientoCodActoAdmin.ToString() : "";
            fNombramientoFecha = !Convert.IsDBNull(drDato["NombramientoFecha"]) ? drDato.NombramientoFecha.ToShortDateString() : "";
            sNombramientoNumero = !Convert.IsDBNull(drDato["NombramientoNumero"]) ? drDato.NombramientoNumero.ToString() : "";
            sPosesionCodActoAdministrativo = !Convert.IsDBNull(drDato["PosesionCodActoAdministrativo"]) ? drDato.PosesionCodActoAdministrativo.ToString() : "";
            fPosesionFecha = !Convert.IsDBNull(drDato["PosesionFecha"]) ? drDato.PosesionFecha.ToShortDateString() : "";
            sPosesionNumero = !Convert.IsDBNull(drDato["PosesionNumero"]) ? drDato.PosesionNumero.ToString() : "";
            sContinuidad = !Convert.IsDBNull(drDato["Continuidad"]) ? drDato.Continuidad.ToString() : "";
            sContinuidadEmpresa = !Convert.IsDBNull(drDato["ContinuidadEmpresa"]) ? drDato.ContinuidadEmpresa.ToString() : "";
            fContinuidadFecha = !Convert.IsDBNull(drDato["ContinuidadFecha"]) ? drDato.ContinuidadFecha.ToShortDateString() : "";
            // FechaRetiro already comes formatted from ProcesarEmpleado; a null value becomes an
            // empty string.
            fRetiroFecha = !string.IsNullOrEmpty(FechaRetiro) ? FechaRetiro : "";
            fCodCausaRetiro = string.IsNullOrEmpty(FechaRetiro) ? "" : !Convert.IsDBNull(drDato["CodCausaRetiro"]) ? drDato.CodCausaRetiro.ToString() : "";
            fRetiroCodActoAdministrativo = string.IsNullOrEmpty(FechaRetiro) ? "" : !Convert.IsDBNull(drDato["RetiroCodActoAdministrativo"]) ? drDato.RetiroCodActoAdministrativo.ToString() : "";
            fRetiroFechaActoAdministrativo = string.IsNullOrEmpty(FechaRetiro) ? "" : !Convert.IsDBNull(drDato["RetiroFechaActoAdministrativo"]) ? drDato.RetiroFechaActoAdministrativo.ToShortDateString() : "";
            fRetiroNumeroActoAdministrativo = string.IsNullOrEmpty(FechaRetiro) ? "" : !Convert.IsDBNull(drDato["RetiroNumeroActoAdministrativo"]) ? drDato.RetiroNumeroActoAdministrativo.ToString() : "";
            fRetiroConfirmado = string.IsNullOrEmpty(FechaRetiro) ? "" : !Convert.IsDBNull(drDato["RetiroConfirmado"]) ? drDato.RetiroConfirmado.ToString() : "";
            fCodContinuidadMotivo = !Convert.IsDBNull(drDato["CodContinuidadMotivo"]) ? drDato.CodContinuidadMotivo.ToString() : "";
            fCodEmpresaContinuidad = !Convert.IsDBNull(drDato["CodEmpresaContinuidad"]) ? drDato.CodEmpresaContinuidad.ToString() : "";
            fCodVinculacionCategoria = !Convert.IsDBNull(drDato["CodVinculacionCategoria"]) ? drDato.CodVinculacionCategoria.ToString() : "";
            string fCodCalendario = !Convert.IsDBNull(drDato["CodCalendario"]) ? drDato.CodCalendario.ToString() : "";
            // These three dates are sent as DBNull rather than an empty string when absent, unlike
            // the other optional text fields.
            object fFechaPreescripcion = Convert.IsDBNull(drDato["FechaPreescripcion"]) ? DBNull.Value : (object)drDato.FechaPreescripcion.ToShortDateString();
            object fFechaEjecutoria = Convert.IsDBNull(drDato["FechaEjecutoria"]) ? DBNull.Value : (object)drDato.FechaEjecutoria.ToShortDateString();
            object _ProcesoIncremento = !Convert.IsDBNull(drDato["ProcesoIncremento"]) ? drDato.ProcesoIncremento.ToString() : "";
            object CodActoAdmTipoRevoc = !Convert.IsDBNull(drDato["CodActoAdmTipoRevoc"]) ? drDato.CodActoAdmTipoRevoc.ToString() : "";
            object _FechaActoAdministrativoRevocatoria = Convert.IsDBNull(drDato["FechactoAdminRevo"]) ? DBNull.Value : (object)drDato.FechactoAdminRevo.ToShortDateString();
            object _ActoAdministrativoRevocatoria = !Convert.IsDBNull(drDato["ActoAdminNumeroRevo"]) ? drDato.ActoAdminNumeroRevo.ToString() : "";

            using (VinculacionPrc prcVinculacion = new VinculacionPrc(Motor))
            {
                // Arguments are passed by position, so any new field must be placed to match the
                // parameter order of InsertarNombramientoDesdeArchivo.
                prcVinculacion.InsertarNombramientoDesdeArchivo(sCodEmpleado,
                   sFechaIngresoNomina,
                   fNombramientoFecha,
                   sNombramientoCodActoAdmin,
                   fPosesionFecha,
                   sPosesionCodActoAdministrativo,
                   fContinuidadFecha,
                   fRetiroFecha,
                   fRetiroCodActoAdministrativo,
                   fCodCausaRetiro,
                   fRetiroFechaActoAdministrativo,
                   fCodContinuidadMotivo,
                   fCodEmpresaContinuidad,
                   sContinuidadEmpresa,
                   sNombramientoNumero,
                   sPosesionNumero,
                   fRetiroNumeroActoAdministrativo,
                   sContinuidad,
                   fRetiroConfirmado,
                   fCodVinculacionCategoria,
                   sCodVacacionesMetodo,
                   fCodCalendario,
                   fFechaPreescripcion,
                   fFechaEjecutoria,
                    _ProcesoIncremento,
                   CodActoAdmTipoRevoc,
                   _FechaActoAdministrativoRevocatoria,
                   _ActoAdministrativoRevocatoria);
            }
        }

        /// <summary>
        /// Copies the previous detail's values into a new detail record. Only the start date, the
        /// optional basic amount and the position code may differ from the stored detail.
        /// </summary>
        private void InsertarDetVinculacion(VinculacionDet_MPP vDet, string sCodPosicion = "")
        { 
            object sCodEmpleado = vDet.CODEMPLEADO.ToString();
            object fFechaIni = vDet.FECHAINI;
            // The new detail has no end date.
            object fFechaFin = DBNull.Value;
            object sNumVinculacion, sVinculacionDet = DBNull.Value;
            // The link number sent is always 1, and the detail number is sent as DBNull.
            sNumVinculacion = 1;
            object sCodEsquema = vDet.CODESQUEMA.ToString();
            object sCodCargoEmpresa = vDet.CODCARGOEMPRESA.ToString();
            object sCodNivelContratacion = vDet.CODNIVELCONTRATACION.ToString();
            object sCodFrecuencia = vDet.CODFRECUENCIA.ToString();
            object sCodDedicacionLaboral = vDet.CODDEDICACIONLABORAL.ToString();
            object sCodCentroCosto = vDet.CODCENTROCOSTO.ToString();
            object sBasico = vDet.BASICO.ToString();
            object sCodTurno = vDet.CODTURNO.ToString();
            object sCodSituacionLaboral = vDet.CODSITUACIONLABORAL.ToString();
            object sCodGrupoRiesgo = vDet.CODGRUPORIESGO.ToString();
            object sCodSucursal = vDet.CODSUCURSAL.ToString();
            object sCodDependencia = vDet.CODDEPENDENCIA.ToString();
            object sManejaPuntos = vDet.MANEJAPUNTOS.ToString();
            object sCodArea = vDet.CODAREA.ToString();
            object sCodCiudadUbicacionLaboral = vDet.CODCIUDADUBICACIONLABORAL.ToString();
            // Nullable members are sent as DBNull when null, while the non-nullable members above
            // are always sent as text.
            object _RefNumVinculacion = vDet.REFNUMVINCULACION != null ? (object)vDet.REFNUMVINCULACION.ToString() : DBNull.Value;
            object _CodAreaEducativa = vDet.CODAREAEDUCATIVA != null ? (object)vDet.CODAREAEDUCATIVA.ToString() : DBNull.Value;
            object _CodAreaEducativaTecnica = vDet.CODAREAEDUCATIVATECNICA != null ? (object)vDet.CODAREAEDUCATIVATECNICA.ToString() : DBNull.Value;
            object _CodNivelEducacion = vDet.CODNIVELEDUCACION != null ? (object)vDet.CODNIVELEDUCACION.ToString() : DBNull.Value;
            object _CodNivelDicta = vDet.CODNIVELDICTA != null ? (object)vDet.CODNIVELDICTA.ToString() : DBNull.Value;
            object VinculacionDet = vDet.CODVINCULACIONTIPO.ToString();
            // Observations become an empty string rather than DBNull when missing.
            object _OBS = vDet.OBS != null ? vDet.OBS.ToString() : "";
            object _CodActoAdministrativo = vDet.CODACTOADMINISTRATIVO != null ? (object)vDet.CODACTOADMINISTRATIVO.ToString() : DBNull.Value;
            object _FechaActoAdministrativo = vDet.FECHAACTOADMINISTRATIVO != null ? (object)vDet.FECHAACTOADMINISTRATIVO?.ToShortDateString() : DBNull.Value;
            object _NumeroActoAdministrativo = (vDet.NUMEROACTOADMINISTRATIVO != null) ? (object)vDet.NUMEROACTOADMINISTRATIVO.ToString() : DBNull.Value;
            object sHorasTrab = vDet.HORASTRAB.ToString();
            object sGrado = vDet.GRADO.ToString();
            object sCodOcurrencia = vDet.CODOCURRENCIA.ToString();
            // The first position slot receives the resolved position code; the second is always
            // "0".
            object sCodPosicion1 = sCodPosicion;
            object sCodPosicion2 = "0";

            using (VinculacionDetNombramientoPrc pVinculacion = new VinculacionDetNombramientoPrc(Motor))
            {
                pVinculacion.NombramientosVinculacionDet(sCodEmpleado,
                    fFechaIni,
                    fFechaFin,
                    sNumVinculacion,
                    sVinculacionDet,
                    sCodEsquema,
                    sCodCargoEmpresa,
                    sCodNivelContratacion,
                    sCodFrecuencia,
                    sCodDedicacionLaboral,
                    sCodCentroCosto,
                    sBasico,
                    sCodTurno,
                    sCodSituacionLaboral,
                    sCodGrupoRiesgo,
                    sCodSucursal,
                    sCodDependencia,
                    sManejaPuntos,
                    sCodArea,
                    sCodCiudadUbicacionLaboral,
                    _RefNumVinculacion,
                    _CodAreaEducativa,
                    _CodAreaEducativaTecnica,
                    _CodNivelEducacion,
                    _CodNivelDicta,
                    VinculacionDet,
                    _OBS,
                    _CodActoAdministrativo,
                    _FechaActoAdministrativo,
                    _NumeroActoAdministrativo,
                    sHorasTrab,
                    sGrado,
                    sCodOcurrencia,
                    sCodPosicion1,
                    sCodPosicion2
                    );
            }            
        }

        /// <summary>
        /// Fecha arrives as a short date string and is parsed back with Convert.ToDateTime. Both
        /// conversions use the current culture, so they must agree. The same date fills two date
        /// arguments, DBNull fills the one between them, and the last argument is 0.
        /// </summary>
        private void InsertarFondosEmpleado(decimal CodEmpleado, decimal CodFondo, decimal CodFondoTipo, string Fecha)
        {
            using (FondoXEmpleadoPrc prcFondoXEmpleado = new FondoXEmpleadoPrc(Motor))
            {
                prcFondoXEmpleado.Insertar(CodEmpleado, CodFondo, CodFondoTipo, Convert.ToDateTime(Fecha), DBNull.Value, Convert.ToDateTime(Fecha), 0);
            }
        }
        /// <summary>
        /// Reports state "P" with the percentage lSecDetalle × 100 / dTotal. For example, the third
        /// of eight employees gives 300 / 8 = 37.5.
        /// </summary>
        private void EstadoProceso(decimal CodEmpledo)
        {
            sMsg = $"Generando Proceso de Reingreso {lSecDetalle} de {dTotal}, CodEmpleado {CodEmpledo}";
            using (ProcesoEstadoPrc ProcesoEstado = new ProcesoEstadoPrc(Motor))
                ProcesoEstado.EstadoSet(lCodProcesoEstado, "P", sMsg, (lSecDetalle * 100) / dTotal);
            
        }

    }
}
