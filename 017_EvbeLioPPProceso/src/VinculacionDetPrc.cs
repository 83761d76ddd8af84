/*
 * Imports delimited text records as detail rows of a vinculación (the VinculacionDet_TPP table)
 * and offers checks and lookups for callers working with those rows. Procesar splits a record,
 * converts each field against an XML column structure and passes the values to Historicos.
 * Historicos fills empty fields from a reference detail row, or demands them all when none exists,
 * and calls Insertar, which runs ValidadInformacion and then writes through VinculacionDetBD
 * inside a Confirmar scope. The other members check staffing-plan vacancies, payroll dates, salary
 * increases and occurrence characteristics, mostly by delegating to data classes built on the
 * shared Motor, whose transaction and the last employee code carry state between calls.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Xml;
using System.Xml.Schema;
using EVROLIN.HG.BD;
using EvbeLio.PP.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.Modelo;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using System.Linq;
using EOProceso;
using EvbeLio.EO.Modelo;

using ClasesGeneralesBD = EvbeLio.PP.BD.ClasesGeneralesBD;
namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Implements IArchivoImportacion so the import pipeline can hand it one text record at a time
    /// through Procesar. Every data class it creates is built on the Motor inherited from BasePrc,
    /// so all reads and writes share that Motor's connection and the transaction opened in
    /// ValidarTransaccion.
    /// </summary>
    public class VinculacionDetPrc : BasePrc, IArchivoImportacion
    {
        /// <summary>
        /// Long-lived data access object created in the constructor and released in Dispose.
        /// Insertar, Actualizar, Borrar and the simple lookups go through it, while many other
        /// methods open their own short-lived VinculacionDetBD on the same Motor inside a using
        /// block.
        /// </summary>
        private VinculacionDetBD bdVinculacionDet;
        /// <summary>
        /// Converts each raw text field into a typed value according to the column definition at
        /// the same position in the XML structure; Procesar relies on it to turn empty fields into
        /// DBNull.Value, which later drives the fallback and required-field checks.
        /// </summary>
        private EVROLIN.HG.Comun.Validar Herramientas;
        /// <summary>
        /// The T_REF constants are single-bit flags (1, 2, 4, 8, 16, 32) tested with a bitwise AND
        /// against Opciones, TipoReferencia or the situation type, so several can be set at once;
        /// for example a mask of 5 carries both T_REF_ENCARGO and T_REF_EXTERNA.
        /// </summary>
        const Int32 T_REF_ENCARGO = 1;
        const Int32 T_REF_INTERNA = 2;
        const Int32 T_REF_EXTERNA = 4;
        const Int32 T_REF_GENVACANTETEMP = 8;
        const Int32 T_REF_OCUVACANTETEMP = 16;
        const int T_REF_ADECUAMSIMULT = 32;
        /// <summary>
        /// Last employee code seen by ValidarTransaccion on this instance. It starts as "Initial",
        /// so the first record never counts as a repeat unless its employee code is literally that
        /// text. Because it lives on the instance, the same object has to process a whole file for
        /// the repeat check to work.
        /// </summary>
        public string sFlagCodEmpleado = "Initial";

        /// <summary>
        /// The Motor passed in is kept by the base class and reused by every data class this object
        /// creates.
        /// </summary>
        public VinculacionDetPrc(EVROLIN.HG.BD.Motor MotorBD)
            : base(MotorBD)
        {
            this.bdVinculacionDet = new VinculacionDetBD(MotorBD);
            this.Herramientas = new EVROLIN.HG.Comun.Validar();
        }

        /// <summary>
        /// Disposes the shared data object only on an explicit dispose, but clears the reference in
        /// both paths so that later use of a disposed instance fails on a null reference rather
        /// than reaching a released object.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdVinculacionDet.Dispose();
            }
            bdVinculacionDet = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Handles one record. FlagTransaccion tells ValidarTransaccion whether earlier records of
        /// the same employee were accepted; when it is false and the employee repeats, the record
        /// is rejected before any conversion.
        /// </summary>
        public void Procesar(string PamamXML, bool FlagTransaccion)
        {
            String sNomEstructura = "";
            Int32 i = 0;
            Int32 j = 0;

            // The parameters arrive as serialized XML carrying the record text, its separator, the
            // column structure, the action, the option bitmask and the request number.
            ParamProcesar Param = (ParamProcesar)Xml.Deserializar(typeof(ParamProcesar), PamamXML);

            object[] FlgArchivo, NewRegistro;
            // char.Parse needs the separator to be exactly one character; a longer or empty
            // separator raises a FormatException here before any check runs.
            FlgArchivo = Param.Registro.Split(char.Parse(Param.Separador)); // campos del registro
            NewRegistro = new object[FlgArchivo.Length];

            // GetUpperBound of zero means the split produced a single field, which happens
            // whenever the separator does not occur in the record; a one-column structure can
            // therefore never be imported.
            j = FlgArchivo.GetUpperBound(0);
            if (j == 0)
                throw new ApplicationException("Al parecer no tiene la estructura  correcta o Separador Incorrecto");

            XmlDocument Doc = new XmlDocument();
            Doc.LoadXml(Param.EstructuraXML);
            XmlNode Nodo1 = Doc.GetElementsByTagName("Estructura")[0];
            XmlNodeList ListaCampos = Nodo1.SelectNodes("Columna");
            // The field count must match the number of Columna nodes exactly. For example, a
            // structure with 40 columns and a record with 39 separators (40 fields) passes, while
            // 38 separators fails with both counts in the message.
            if (FlgArchivo.Length != ListaCampos.Count)
                throw new ApplicationException(string.Format("Numero de Campos Requeridos'{0}' Numero de Campos del Registro '{1}'",
                    ListaCampos.Count, FlgArchivo.Length));

            // Only the insert action does any work; the update, unlink and validation actions are
            // accepted and return without touching the database.
            switch (Param.Accion)
            {
                case "I": // INSERTAR REGISTRO
                    // The insert runs only when the T_REF_ENCARGO bit (1) is set in Opciones: a
                    // value of 5 runs it, a value of 4 skips it silently.
                    if ((Param.Opciones & T_REF_ENCARGO) == T_REF_ENCARGO)
                    {
                        // Starts a transaction on the Motor and applies the per-employee repeat
                        // check using the first field as the employee code, before any conversion
                        // or validation.
                        ValidarTransaccion(FlgArchivo[0].ToString(), FlagTransaccion);
                        for (i = 0; i < FlgArchivo.Length; i++)
                            NewRegistro[i] = Herramientas.ValidarxEstrucXML(Param.EstructuraXML, i, FlgArchivo[i].ToString());

                        // Position 2 holds FechaFin in the call to Historicos; historical rows
                        // need a closing date, so an empty converted value is rejected here before
                        // any database lookup.
                        if (NewRegistro[2] == DBNull.Value)
                        {
                            throw new ApplicationException("El campo FechaFin no puede ser nulo");
                        }
                        // The converted array is passed positionally, so the XML structure must
                        // define at least 40 columns in exactly the order of the Historicos
                        // parameters; with fewer fields the indexing throws
                        // IndexOutOfRangeException. Historicos casts many of these objects to
                        // decimal, string or DateTime, so each column's conversion must yield
                        // those exact types.
                        Historicos(NewRegistro[0], NewRegistro[1], NewRegistro[2], NewRegistro[3],
                                            NewRegistro[4], NewRegistro[5], NewRegistro[6], NewRegistro[7],
                                            NewRegistro[8], NewRegistro[9], NewRegistro[10], NewRegistro[11],
                                            NewRegistro[12], NewRegistro[13], NewRegistro[14], NewRegistro[15],
                                            NewRegistro[16], NewRegistro[17], NewRegistro[18], NewRegistro[19],
                                            NewRegistro[20], NewRegistro[21], NewRegistro[22], NewRegistro[23],
                                            NewRegistro[24], NewRegistro[25], NewRegistro[26], NewRegistro[27],
                                            NewRegistro[28], NewRegistro[29], NewRegistro[30], NewRegistro[31],
                                            NewRegistro[32], NewRegistro[33], NewRegistro[34], NewRegistro[35],
                                            NewRegistro[36], NewRegistro[37], NewRegistro[38], NewRegistro[39],
                                            Param.Peticion);
                        // The commit runs only if Historicos returns normally; any exception on
                        // the way leaves the transaction opened in ValidarTransaccion uncommitted
                        // on the Motor.
                        Motor.CommitTransaction();
                    }
                    break;
                case "U": // ACTUALIZAR REGISTRO
                    break;
                case "D": // DESVINCULAR REGISTRO
                    break;
                case "E": // EJECUTAR VALIDACION 
                    break;
            }
        }

        /// <summary>
        /// Builds a historical detail row from loosely typed values. DBNull.Value marks an absent
        /// field. When a reference detail exists for the vinculación and start date, absent fields
        /// are copied from that row; otherwise every required field must be present. The row is
        /// then written through Insertar with TipoReg 1 and Origen 6, and Peticion is passed on as
        /// DetOrigen2.
        /// </summary>
        public void Historicos(object CodEmpleado, object FechaIni, object FechaFin, object CodVinculacionNovedad,
                               object NumVinculacion, object FechaIniLiq, object FechaFinLiq, object CodEsquema,
                               object CodCargoEmpresa, object CodNivelContratacion, object CodFrecuencia, object CodDedicacionLaboral,
                               object CodCentroCosto, object Basico, object CodTurno, object CodSituacionLaboral,
                               object CodEncargo, object BasicoEncargo, object CodGrupoRiesgo, object CodSucursal,
                               object CodDependencia, object ManejaPuntos, object CodArea, object CodCiudadUbicacionLaboral,
                               object RefNumVinculacion, object RealVinculacionDet, object RefVinculacionDet, object CodAreaEducativa,
                               object CodAreaEducativaTecnica, object CodNivelEducacion, object CodNivelDicta,
                               object CodVinculacionTipo, object Obs, object CodActoAdministrativo, object FechaActoAdministrativo,
                               object NumeroActoAdministrativo, object HorasTrab, object DetOrigen2, object Grado, object GradoEncargo, object Peticion)
        {
            decimal VincDetRefImport;
            VincDetRefImport = 0;
            decimal VinculacionDet;
            VinculacionDet = 0;
            // Both data objects are disposed when the method leaves, including when a validation
            // throws.
            using (VinculacionDetBD VincDetBD = new VinculacionDetBD(Motor))
            {
                using (ClasesGeneralesBD BDGenerales = new ClasesGeneralesBD(Motor))
                {
                    // CodEmpleado must already be a boxed decimal; a value converted to another
                    // numeric type makes this cast throw InvalidCastException before the lookup.
                    if (!BDGenerales.ValidarEmpleado((decimal)CodEmpleado))
                        throw new ApplicationException("El codigo del Empleado no existe, CodEmpleado=" + CodEmpleado);
                    // When the record leaves NumVinculacion empty, it is resolved from the
                    // employee and the start date, so FechaIni must then hold a DateTime.
                    if (NumVinculacion == System.DBNull.Value)
                        NumVinculacion = VincDetBD.ObtenerVinculacionxFecha((decimal)CodEmpleado, (DateTime)FechaIni);
                    // Runs after the possible lookup above, so a vinculación found by date is
                    // validated the same way as one supplied in the record.
                    if (!BDGenerales.ValidarVinculacion((decimal)NumVinculacion))
                        throw new ApplicationException("La Vinculacion no existe,NumVinculacion=" + NumVinculacion);
                }
                // Returns the number of the existing detail row to use as a base for this
                // vinculación and start date; zero means there is none and sends the method to the
                // branch that requires every field.
                VincDetRefImport = VincDetBD.VinculacionDetImpHistoricos((decimal)NumVinculacion, (DateTime)FechaIni);

                if (VincDetRefImport != 0)
                {
                    // Loads the reference row into the data object's DataSource, which is then
                    // read as a typed table.
                    VincDetBD.Seleccionar(decimal.Parse(NumVinculacion.ToString()), VincDetRefImport);
                    EvbeLio.PP.BD.VinculacionDetDs.VinculacionDet_TPPDataTable odtts;
                    odtts = (EvbeLio.PP.BD.VinculacionDetDs.VinculacionDet_TPPDataTable)VincDetBD.DataSource;
                    // Computes the detail number the new row will get within this vinculación,
                    // before any fallback values are applied.
                    VinculacionDet = VincDetBD.CalculaVinculacionDet(decimal.Parse(NumVinculacion.ToString()));

                    // Only exactly one loaded row is used as a base; with zero or several rows
                    // nothing is inserted and the method returns without an error.
                    if (odtts.Rows.Count == 1)
                    {
                        VinculacionDetDs.VinculacionDet_TPPRow ODR = (VinculacionDetDs.VinculacionDet_TPPRow)odtts.Rows[0];

                        // Liquidation dates default to the period's own dates when the record
                        // leaves them empty.
                        if (FechaIniLiq == DBNull.Value)
                            FechaIniLiq = FechaIni;
                        if (FechaFinLiq == DBNull.Value)
                            FechaFinLiq = FechaFin;

                        // Required columns are copied from the reference row whenever the record
                        // leaves them empty; for example an empty CodTurno with the reference row
                        // holding 3 yields 3.
                        if (CodEsquema == DBNull.Value)
                            CodEsquema = ODR.CodEsquema;
                        if (CodCargoEmpresa == DBNull.Value)
                            CodCargoEmpresa = ODR.CodCargoEmpresa;
                        if (CodNivelContratacion == DBNull.Value)
                            CodNivelContratacion = ODR.CodNivelContratacion;
                        if (CodFrecuencia == DBNull.Value)
                            CodFrecuencia = ODR.CodFrecuencia;
                        if (CodDedicacionLaboral == DBNull.Value)
                            CodDedicacionLaboral = ODR.CodDedicacionLaboral;
                        if (CodCentroCosto == DBNull.Value)
                            CodCentroCosto = ODR.CodCentroCosto;
                        if (Basico == DBNull.Value)
                            Basico = ODR.Basico;

                        if (CodTurno == DBNull.Value)
                            CodTurno = ODR.CodTurno;
                        if (CodSituacionLaboral == DBNull.Value)
                            CodSituacionLaboral = ODR.CodSituacionLaboral;

                        // Nullable columns of the typed row are checked with their Is...Null
                        // accessors first, because reading a null column from a typed row throws;
                        // when both record and base are empty the value stays DBNull.Value.
                        if (CodEncargo == DBNull.Value)
                            if (!ODR.IsCodEncargoNull())
                                CodEncargo = ODR.CodEncargo;

                        if (BasicoEncargo == DBNull.Value)
                            if (!ODR.IsBasicoEncargoNull())
                                BasicoEncargo = ODR.BasicoEncargo;

                        if (CodGrupoRiesgo == DBNull.Value)
                            CodGrupoRiesgo = ODR.CodGrupoRiesgo;
                        if (CodSucursal == DBNull.Value)
                            CodSucursal = ODR.CodSucursal;
                        if (CodDependencia == DBNull.Value)
                            CodDependencia = ODR.CodDependencia;
                        if (ManejaPuntos == DBNull.Value)
                            ManejaPuntos = ODR.ManejaPuntos;
                        if (CodArea == DBNull.Value)
                            CodArea = ODR.CodArea;
                        if (CodCiudadUbicacionLaboral == DBNull.Value)
                            CodCiudadUbicacionLaboral = ODR.CodCiudadUbicacionLaboral;

                        if (RefNumVinculacion == DBNull.Value)
                            if (!ODR.IsRefNumVinculacionNull())
                                RefNumVinculacion = ODR.RefNumVinculacion;
                        if (RealVinculacionDet == DBNull.Value)
                            RealVinculacionDet = ODR.RealVinculacionDet;
                        if (RefVinculacionDet == DBNull.Value)
                            if (!ODR.IsRefVinculacionDetNull())
                                RefVinculacionDet = ODR.RefVinculacionDet;
                        if (CodAreaEducativa == DBNull.Value)
                            if (!ODR.IsCodAreaEducativaNull())
                                CodAreaEducativa = ODR.CodAreaEducativa;
                        if (CodAreaEducativaTecnica == DBNull.Value)
                            if (!ODR.IsCodAreaEducativaTecnicaNull())
                                CodAreaEducativaTecnica = ODR.CodAreaEducativaTecnica;
                        if (CodNivelEducacion == DBNull.Value)
                            if (!ODR.IsCodNivelEducacionNull())
                                CodNivelEducacion = ODR.CodNivelEducacion;
                        if (CodNivelDicta == DBNull.Value)
                            if (!ODR.IsCodNivelDictaNull())
                                CodNivelDicta = ODR.CodNivelDicta;
                        if (CodVinculacionTipo == DBNull.Value)
                            CodVinculacionTipo = ODR.CodVinculacionTipo;
                        if (Obs == DBNull.Value)
                            if (!ODR.IsObsNull())
                                Obs = ODR.Obs;

                        if (CodActoAdministrativo == DBNull.Value)
                            if (!ODR.IsCodActoAdministrativoNull())
                                CodActoAdministrativo = ODR.CodActoAdministrativo;
                        if (FechaActoAdministrativo == DBNull.Value)
                            if (!ODR.IsFechaActoAdministrativoNull())
                                FechaActoAdministrativo = ODR.FechaActoAdministrativo;
                        if (NumeroActoAdministrativo == DBNull.Value)
                            if (!ODR.IsNumeroActoAdministrativoNull())
                                NumeroActoAdministrativo = ODR.NumeroActoAdministrativo;

                        if (HorasTrab == DBNull.Value)
                            HorasTrab = ODR.HorasTrab;
                        if (Grado == DBNull.Value)
                            Grado = ODR.Grado;

                        if (GradoEncargo == DBNull.Value)
                            if (!ODR.IsGradoEncargoNull())
                                GradoEncargo = ODR.GradoEncargo;

                        // Inserts with TipoReg 1 and Origen 6, no retroactive liquidation date,
                        // the current time and user as creation data, the reference row's number
                        // as DetOrigen, and the request number parsed as DetOrigen2. A non-null
                        // DetOrigen is what lets Insertar go on to EjecutarImpHistoricos instead
                        // of raising the no-base error.
                        Insertar((decimal)CodEmpleado, VinculacionDet, (decimal)NumVinculacion, FechaIniLiq, FechaFinLiq,
                                DBNull.Value, (DateTime)FechaIni, FechaFin, (decimal)CodEsquema, (string)CodCargoEmpresa,
                                (decimal)CodNivelContratacion, (decimal)CodFrecuencia, (decimal)CodDedicacionLaboral, (string) CodCentroCosto,
                                (decimal)Basico, (decimal)CodTurno, (decimal)CodSituacionLaboral, CodEncargo, BasicoEncargo,
                                (decimal)CodGrupoRiesgo, (decimal)CodSucursal, (string)CodDependencia, (string) ManejaPuntos,
                                (decimal)CodVinculacionNovedad, (decimal)CodArea, (decimal)CodCiudadUbicacionLaboral, 1, RefNumVinculacion,
                                (decimal)RealVinculacionDet, RefVinculacionDet, CodAreaEducativa, CodAreaEducativaTecnica,
                                CodNivelEducacion, CodNivelDicta, (decimal)CodVinculacionTipo, Obs,
                                CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, DateTime.Now,
                                Motor.Certificado.Usuario, (decimal)HorasTrab, 6, ODR.VinculacionDet /* Importante*/,
                                decimal.Parse(Peticion.ToString()), (string)Grado,
                                GradoEncargo);
                    }
                }
                else
                {
                    // Without a base row the detail number is still computed, and every required
                    // field must come from the record itself.
                    VinculacionDet = VincDetBD.CalculaVinculacionDet(decimal.Parse(NumVinculacion.ToString()));
                    // Collects all missing required fields into one error instead of stopping at
                    // the first. TipoReg and Origen are fixed here as 1 and 6, so they can never
                    // be reported missing.
                    ValidadCamposRequeridos(CodEmpleado, VinculacionDet, NumVinculacion, FechaIni, CodEsquema, CodCargoEmpresa,
                        CodNivelContratacion, CodFrecuencia, CodDedicacionLaboral,
                        CodCentroCosto, Basico, CodTurno, CodSituacionLaboral,
                        CodGrupoRiesgo, CodSucursal, CodDependencia,
                        ManejaPuntos, CodVinculacionNovedad, CodArea,
                        CodCiudadUbicacionLaboral, 1m, RealVinculacionDet,
                        CodVinculacionTipo, HorasTrab, 6, Grado);
                    // Same insert as the base-row branch except that DetOrigen is DBNull.Value.
                    // Under Origen 6 Insertar writes the row and then raises the no-base error
                    // with an inner exception whose message is "Adv", so EjecutarImpHistoricos is
                    // not run for such a row.
                    Insertar((decimal)CodEmpleado, VinculacionDet, (decimal)NumVinculacion, FechaIniLiq, FechaFinLiq,
                                DBNull.Value, (DateTime)FechaIni, FechaFin, (decimal)CodEsquema, (string)CodCargoEmpresa,
                                (decimal)CodNivelContratacion, (decimal)CodFrecuencia, (decimal)CodDedicacionLaboral, (string)CodCentroCosto,
                                (decimal)Basico, (decimal)CodTurno, (decimal)CodSituacionLaboral, CodEncargo, BasicoEncargo,
                                (decimal)CodGrupoRiesgo, (decimal)CodSucursal, (string)CodDependencia, (string) ManejaPuntos,
                                (decimal)CodVinculacionNovedad, (decimal)CodArea, (decimal)CodCiudadUbicacionLaboral, 1, RefNumVinculacion,
                                (decimal)RealVinculacionDet, RefVinculacionDet, CodAreaEducativa, CodAreaEducativaTecnica,
                                CodNivelEducacion, CodNivelDicta, (decimal)CodVinculacionTipo, Obs,
                                CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, DateTime.Now,
                                Motor.Certificado.Usuario, (decimal)HorasTrab, 6, DBNull.Value, decimal.Parse(Peticion.ToString()),
                                (string)Grado, GradoEncargo);
                }
            }
        }

        /// <summary>
        /// Validates and writes one detail row, then runs the confirmation step on it. Origen 6
        /// takes the historical path, which adds date checks and calls EjecutarImpHistoricos; any
        /// other origin inserts and calls Ejecutar. Both paths build a Confirmar on the shared
        /// Motor and write through the shared bdVinculacionDet.
        /// </summary>
        public void Insertar(decimal CodEmpleado, decimal VinculacionDet, decimal NumVinculacion, object FechaIniLiq,
                             object FechaFinLiq, object FechaLiqRetroActivo, DateTime FechaIni, object FechaFin,
                             decimal CodEsquema, string CodCargoEmpresa,
                             decimal CodNivelContratacion, decimal CodFrecuencia, decimal CodDedicacionLaboral, string CodCentroCosto,
                             decimal Basico, decimal CodTurno, decimal CodSituacionLaboral, Object CodEncargo, Object BasicoEncargo,
                             decimal CodGrupoRiesgo, decimal CodSucursal, string CodDependencia, string ManejaPuntos,
                             decimal CodVinculacionNovedad, decimal CodArea, decimal CodCiudadUbicacionLaboral, Decimal TipoReg, object RefNumVinculacion,
                             decimal RealVinculacionDet, object RefVinculacionDet, Object CodAreaEducativa, Object CodAreaEducativaTecnica,
                             Object CodNivelEducacion, Object CodNivelDicta, decimal CodVinculacionTipo, Object Obs,
                             Object CodActoAdministrativo, Object FechaActoAdministrativo, Object NumeroActoAdministrativo, DateTime FechaCreacion,
                             string Usuario, decimal HorasTrab, decimal Origen, Object DetOrigen, Object DetOrigen2, string Grado,
                             object GradoEncargo)
        {
            // The full catalogue, date and duplicate validation runs first, so nothing is written
            // when any referenced code or date range is invalid.
            ValidadInformacion(CodEmpleado, VinculacionDet, NumVinculacion, FechaIniLiq, FechaFinLiq, FechaLiqRetroActivo, FechaIni, FechaFin,
                                CodEsquema, CodCargoEmpresa, CodNivelContratacion, CodFrecuencia, CodDedicacionLaboral,
                                CodCentroCosto, Basico, CodTurno, CodSituacionLaboral, CodEncargo, BasicoEncargo,
                                CodGrupoRiesgo, CodSucursal, CodDependencia,
                                ManejaPuntos, CodVinculacionNovedad, CodArea,
                                CodCiudadUbicacionLaboral, TipoReg, RefNumVinculacion,
                                RealVinculacionDet, RefVinculacionDet, CodAreaEducativa, CodAreaEducativaTecnica,
                                CodNivelEducacion, CodNivelDicta, CodVinculacionTipo, Obs,
                                CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, FechaCreacion,
                                Usuario, HorasTrab, Origen, DetOrigen, DetOrigen2, Grado, GradoEncargo);                

            if (Origen == 6) // Viene de la importacion
            {
                // A historical row must be closed; an open FechaFin is rejected for this origin.
                if (FechaFin == DBNull.Value)
                    throw new ApplicationException("Para registros Historicos en necesario Ingresar una Fecha Final");
                // The closing date must fall strictly before the start date returned by
                // FechaIniFrecuencia_TCL for the pay frequency; a FechaFin equal to that date is
                // rejected.
                if ((DateTime)FechaFin >= bdVinculacionDet.FechaIniFrecuencia_TCL(CodFrecuencia))
                    throw new ApplicationException("La fecha final debe ser Inferior a la Frecuencia de Pago");
                if ((Origen != 6) && bdVinculacionDet.BuscarVinculacionDetxHistoricos(NumVinculacion, FechaIni.ToShortDateString(), DateTime.Parse(FechaFin.ToString()).ToShortDateString()) == "")
                    throw new ApplicationException("No se puede encontrar un registro de corte para ingresar el  registro Historico");
                // Requires an existing detail of the vinculación starting before FechaIni to cut
                // against, and no detail already starting on the same day; the duplicate check
                // only matches an equal start date.
                if (!bdVinculacionDet.ExisteVinculacionMenorAFecha(NumVinculacion, FechaIni))
                    throw new ApplicationException("No existe una vinculacion que corte con la fecha " + FechaIni.ToShortDateString());
                if (bdVinculacionDet.ExisteVinculacionDetXFechaIni(NumVinculacion, FechaIni))
                    throw new ApplicationException("Ya existe un registro en vinculacion detalle con fecha inicial " + FechaIni.ToShortDateString());

                using (Confirmar C = new Confirmar(Motor))
                {
                    // The three trailing arguments are passed as fixed values (DBNull.Value, an
                    // empty string and null) on both the historical and the regular path.
                    bdVinculacionDet.Insertar(
                        CodEmpleado, VinculacionDet, NumVinculacion, FechaIniLiq, FechaFinLiq,
                        FechaLiqRetroActivo, FechaIni, FechaFin,
                        CodEsquema, CodCargoEmpresa, CodNivelContratacion, CodFrecuencia, CodDedicacionLaboral,
                        CodCentroCosto, Basico, CodTurno, CodSituacionLaboral, CodEncargo, BasicoEncargo,
                        CodGrupoRiesgo, CodSucursal, CodDependencia,
                        ManejaPuntos, CodVinculacionNovedad, CodArea,
                        CodCiudadUbicacionLaboral, TipoReg, RefNumVinculacion,
                        RealVinculacionDet, RefVinculacionDet, CodAreaEducativa, CodAreaEducativaTecnica,
                        CodNivelEducacion, CodNivelDicta, CodVinculacionTipo, Obs,
                        CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, FechaCreacion,
                        Usuario, HorasTrab, Origen, DetOrigen, DetOrigen2, Grado, GradoEncargo,
                        DBNull.Value, "", null);

                    // This check follows the insert, so the row has already been sent to the
                    // database when the no-base error is raised; whether it remains depends on
                    // what the caller does with the open transaction.
                    if (DetOrigen == DBNull.Value)
                        throw new ApplicationException("Registro Importado. No se encontro Registro Base.", new ApplicationException("Adv"));
                    // Runs the historical confirmation with the new detail number, its closed
                    // period and the base detail it was derived from; the casts need FechaFin as a
                    // DateTime and DetOrigen as a decimal.
                    C.EjecutarImpHistoricos(NumVinculacion, VinculacionDet, FechaIni, (DateTime)FechaFin, (decimal)DetOrigen);

                }
            }
            else
                using (Confirmar C = new Confirmar(Motor))
                {
                    bdVinculacionDet.Insertar(
                        CodEmpleado, VinculacionDet, NumVinculacion, FechaIniLiq, FechaFinLiq,
                        FechaLiqRetroActivo, FechaIni, FechaFin,
                        CodEsquema, CodCargoEmpresa, CodNivelContratacion, CodFrecuencia, CodDedicacionLaboral,
                        CodCentroCosto, Basico, CodTurno, CodSituacionLaboral, CodEncargo, BasicoEncargo,
                        CodGrupoRiesgo, CodSucursal, CodDependencia,
                        ManejaPuntos, CodVinculacionNovedad, CodArea,
                        CodCiudadUbicacionLaboral, TipoReg, RefNumVinculacion,
                        RealVinculacionDet, RefVinculacionDet, CodAreaEducativa, CodAreaEducativaTecnica,
                        CodNivelEducacion, CodNivelDicta, CodVinculacionTipo, Obs,
                        CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, FechaCreacion,
                        Usuario, HorasTrab, Origen, DetOrigen, DetOrigen2, Grado, GradoEncargo,
                        DBNull.Value, "", null);

                    // For non-import origins the new detail is confirmed with only the vinculación
                    // and its new detail number.
                    C.Ejecutar(NumVinculacion, VinculacionDet);
                }
        }
        /// <summary>
        /// Throws when any required value is DBNull.Value, naming every missing field in one
        /// message. For example missing CodTurno and Grado gives a message ending in " CodTurno
        /// Grado". Only DBNull.Value counts as missing: a C# null passes the == checks, and a null
        /// CodEmpleado makes its Equals call throw NullReferenceException.
        /// </summary>
        public void ValidadCamposRequeridos(object CodEmpleado, object VinculacionDet, object NumVinculacion, object FechaIni,
                                            object CodEsquema, object CodCargoEmpresa,
                                            object CodNivelContratacion, object CodFrecuencia, object CodDedicacionLaboral,
                                            object CodCentroCosto, object Basico, object CodTurno, object CodSituacionLaboral,
                                            object CodGrupoRiesgo, object CodSucursal, object CodDependencia,
                                            object ManejaPuntos, object CodVinculacionNovedad, object CodArea,
                                            object CodCiudadUbicacionLaboral, object TipoReg, object RealVinculacionDet,
                                            object CodVinculacionTipo, object HorasTrab, object Origen, object Grado)
        {

            // Each missing field appends a leading space and its name, so the list reads as one
            // space-separated run after the fixed message.
            string Error = "";
            if (CodEmpleado.Equals(DBNull.Value))
                Error += " CodEmpleado";
            if (VinculacionDet == DBNull.Value)
                Error += " VinculacionDet";
            if (NumVinculacion == DBNull.Value)
                Error += " NumVinculacion";
            if (FechaIni == DBNull.Value)
                Error += " FechaIni";
            if (CodEsquema == DBNull.Value)
                Error += " CodEsquema";
            if (CodCargoEmpresa == DBNull.Value)
                Error += " CodCargoEmpresa";
            if (CodNivelContratacion == DBNull.Value)
                Error += " CodNivelContratacion";
            if (CodFrecuencia == DBNull.Value)
                Error += " CodFrecuencia";
            if (CodDedicacionLaboral == DBNull.Value)
                Error += " CodDedicacionLaboral";
            if (CodCentroCosto == DBNull.Value)
                Error += " CodCentroCosto";
            if (Basico == DBNull.Value)
                Error += " Basico";
            if (CodTurno == DBNull.Value)
                Error += " CodTurno";
            if (CodSituacionLaboral == DBNull.Value)
                Error += " CodSituacionLaboral";
            if (CodGrupoRiesgo == DBNull.Value)
                Error += " CodGrupoRiesgo";
            if (CodSucursal == DBNull.Value)
                Error += " CodSucursal";
            if (CodDependencia == DBNull.Value)
                Error += " CodDependencia";
            if (ManejaPuntos == DBNull.Value)
                Error += " ManejaPuntos";
            if (CodVinculacionNovedad == DBNull.Value)
                Error += " CodVinculacionNovedad";
            if (CodArea == DBNull.Value)
                Error += " CodArea";
            if (CodCiudadUbicacionLaboral == DBNull.Value)
                Error += " CodCiudadUbicacionLaboral";
            if (TipoReg == DBNull.Value)
                Error += " TipoReg";
            if (RealVinculacionDet == DBNull.Value)
                Error += " RealVinculacionDet";
            if (CodVinculacionTipo == DBNull.Value)
                Error += " CodVinculacionTipo";
            if (HorasTrab == DBNull.Value)
                Error += " HorasTrab";
            if (Origen == DBNull.Value)
                Error += " Origen";
            if (Grado == DBNull.Value)
                Error += " Grado";

            if (Error != "")
                throw new ApplicationException("No se encontro Registro base,Todo los Campos son Requeridos, los siquientes campos no se Envian." + Error);
        }
        /// <summary>
        /// Checks every code of a detail row against its catalogue through ClasesGeneralesBD and
        /// stops at the first failure with a message naming the field and its value. It then
        /// applies the rules that depend on other data: educational fields for some schemes,
        /// encargo and reference fields by situation type, dates within the vinculación's hiring
        /// and retirement dates, and a duplicate check for imported rows.
        /// </summary>
        public void ValidadInformacion(decimal CodEmpleado, decimal VinculacionDet, decimal NumVinculacion, object FechaIniLiq,
                                       object FechaFinLiq, object FechaLiqRetroActivo, DateTime FechaIni, object FechaFin,
                                       decimal CodEsquema, string CodCargoEmpresa,
                                       decimal CodNivelContratacion, decimal CodFrecuencia, decimal CodDedicacionLaboral, string CodCentroCosto,
                                       decimal Basico, decimal CodTurno, decimal CodSituacionLaboral, Object CodEncargo, Object BasicoEncargo,
                                       decimal CodGrupoRiesgo, decimal CodSucursal, string CodDependencia, string ManejaPuntos,
                                       decimal CodVinculacionNovedad, decimal CodArea, decimal CodCiudadUbicacionLaboral, Decimal TipoReg, object RefNumVinculacion,
                                       decimal RealVinculacionDet, object RefVinculacionDet, Object CodAreaEducativa, Object CodAreaEducativaTecnica,
                                       Object CodNivelEducacion, Object CodNivelDicta, decimal CodVinculacionTipo, Object Obs,
                                       Object CodActoAdministrativo, Object FechaActoAdministrativo, Object NumeroActoAdministrativo, DateTime FechaCreacion,
                                       string Usuario, decimal HorasTrab, decimal Origen, Object DetOrigen, object DetOrigen2, string Grado,
                                       object GradoEncargo)
        {
            using (ClasesGeneralesBD BDGenerales = new ClasesGeneralesBD(Motor))
            {
                if (!BDGenerales.ValidarEmpleado(CodEmpleado))
                    throw new ApplicationException("El codigo del Empleado no existe, CodEmpleado=" + CodEmpleado);
                if (!BDGenerales.ValidarVinculacion(NumVinculacion))
                    throw new ApplicationException("El Numero de Vinculacion no existe, NumVinculacion=" + NumVinculacion);
                if (!BDGenerales.ValidarEsquema(CodEsquema))
                    throw new ApplicationException("El Esquema no existe, CodEsquema=" + CodEsquema);
                if (!BDGenerales.ValidarCargoEmpresa(CodCargoEmpresa))
                    throw new ApplicationException("El Cargo Empresa no existe, CodCargoEmpresa=" + CodCargoEmpresa);
                if (!BDGenerales.ValidarNivelContratacion(CodNivelContratacion))
                    throw new ApplicationException("El NivelContratacion no existe, CodNivelContratacion=" + CodNivelContratacion);
                if (!BDGenerales.ValidarFrecuencia(CodFrecuencia))
                    throw new ApplicationException("La Frecuencia de pago no existe, CodFrecuencia=" + CodFrecuencia);
                if (!BDGenerales.ValidarDedicacionLaboral(CodDedicacionLaboral))
                    throw new ApplicationException("La Dedicacion Laboral no existe, CodDedicacionLaboral=" + CodDedicacionLaboral);
                if (!BDGenerales.ValidarCentroCosto(CodCentroCosto))
                    throw new ApplicationException("El Centro Costo no existe, CodCentroCosto=" + CodCentroCosto);
                if (!BDGenerales.ValidarTurno(CodTurno))
                    throw new ApplicationException("El turno no existe, CodTurno=" + CodTurno);
                if (!BDGenerales.ValidarSituacionLaboral(CodSituacionLaboral))
                    throw new ApplicationException("La Situacion Laboral  no existe, CodSituacionLaboral=" + CodSituacionLaboral);
                if (!BDGenerales.ValidarGrupoRiesgo(CodGrupoRiesgo))
                    throw new ApplicationException("El Grupo Riesgo no existe, CodGrupoRiesgo=" + CodGrupoRiesgo);
                if (!BDGenerales.ValidarSucursal(CodSucursal))
                    throw new ApplicationException("La Sucursal no existe, CodSucursal=" + CodSucursal);
                if (!BDGenerales.ValidarDependencia(CodDependencia))
                    throw new ApplicationException("La Dependencia no existe, CodDependencia=" + CodDependencia);
                if (!BDGenerales.ValidarManejaPuntos(ManejaPuntos))
                    throw new ApplicationException("El Valor de Maneja Puntos no es valido  ,ManejaPuntos=" + ManejaPuntos);
                if (!BDGenerales.ValidarArea(CodArea))
                    throw new ApplicationException("El Area no es existe, CodArea=" + CodArea);
                if (!BDGenerales.ValidarVinculacionNovedad(CodVinculacionNovedad))
                    throw new ApplicationException("La Vinculacion Novedad no es existe, CodVinculacionNovedad=" + CodVinculacionNovedad);
                if (!BDGenerales.ValidarCiudad(CodCiudadUbicacionLaboral))
                    throw new ApplicationException("La Ciudad Laboral no es existe, CodCiudadUbicacionLaboral=" + CodCiudadUbicacionLaboral);
                // TipoReg must be one of the flag values T_REF_ENCARGO (1), T_REF_INTERNA (2) or
                // T_REF_EXTERNA (4), or the literal 3; any other value, such as 8, is rejected.
                if ((TipoReg != T_REF_INTERNA) &&
                    (TipoReg != T_REF_ENCARGO) &&
                    (TipoReg != T_REF_EXTERNA) &&
                    (TipoReg != 3)
                    )
                    throw new ApplicationException("El tipo de Registro es Invalido o no es existe, TipoReg=" + TipoReg);
                if (!BDGenerales.ValidarVinculacionNovedad(CodVinculacionNovedad))
                    throw new ApplicationException("La Vinculacion Novedad no es existe, CodVinculacionNovedad=" + CodVinculacionNovedad);
                if (!BDGenerales.ValidarVinculacionTipo(CodVinculacionTipo))
                    throw new ApplicationException("La Vinculacion Tipo no es existe, CodVinculacionTipo=" + CodVinculacionTipo);
                if (!BDGenerales.ValidarGrado(Grado))
                    throw new ApplicationException("El Grado  no es existe, Grado=" + Grado);
                // An open FechaFin skips the ordering check; an equal start and end date passes.
                if (FechaFin != DBNull.Value)
                    if (FechaIni > (DateTime)FechaFin)
                        throw new ApplicationException("La fecha Inicial es Mayor a la Fecha Final");

               
                decimal Esquem = 0;
                using (VinculacionDetBD VincDetBD = new VinculacionDetBD(Motor))
                {
                    // A non-zero result for the scheme switches on the four educational checks
                    // below.
                    Esquem = VincDetBD.ValidaEducador(CodEsquema);
                }

                if (Esquem != 0)
                {
                    // For such schemes each educational code must be present and exist; the DBNull
                    // test comes first so the cast to decimal is only reached with a value
                    // present.
                    if (CodAreaEducativa == DBNull.Value || !BDGenerales.ValidarAreaEducativa((decimal)CodAreaEducativa))
                        throw new ApplicationException("El Area Educativa no existe , CodAreaEducativa=" + CodAreaEducativa);
                    if (CodAreaEducativaTecnica == DBNull.Value || !BDGenerales.ValidarAreaEducativaTecnica((decimal)CodAreaEducativaTecnica))
                        throw new ApplicationException("El Area Educativa Tecnica no es existe, CodAreaEducativaTecnica=" + CodAreaEducativaTecnica);
                    if (CodNivelEducacion == DBNull.Value || !BDGenerales.ValidarNivelEducacion((decimal)CodNivelEducacion))
                        throw new ApplicationException("El Nivel Educacion no existe, CodNivelEducacion=" + CodNivelEducacion);
                    if (CodNivelDicta == DBNull.Value || !BDGenerales.ValidarNivelDicta((decimal)CodNivelDicta))
                        throw new ApplicationException("El Nivel Dicta no es existe, CodNivelDicta=" + CodNivelDicta);
                }
                Int32 Valor = 0;
                using (VinculacionDetBD VincDetBD1 = new VinculacionDetBD(Motor))
                {
                    // The situation type is a bitmask tested against the same T_REF flags; a value
                    // of 5, for example, requires both the encargo checks and the external
                    // reference check.
                    Valor = VincDetBD1.TipoSituacionLaboral(CodSituacionLaboral);
                }

                if ((Valor & T_REF_ENCARGO) == T_REF_ENCARGO)
                {
                    // The encargo code and its grade are checked through ToString, so for a
                    // situation with bit 1 set both must be supplied; a C# null here throws
                    // NullReferenceException instead of the validation message.
                    if (!BDGenerales.ValidarCargoEmpresa(CodEncargo.ToString()))
                        throw new ApplicationException("El Encargo no existe , CodEncargo=" + CodEncargo);
                    if (!BDGenerales.ValidarGrado(GradoEncargo.ToString()))
                        throw new ApplicationException("El Grado Encargo, GradoEncargo=" + GradoEncargo);
                }
                if ((Valor & T_REF_EXTERNA) == T_REF_EXTERNA)
                {
                    // With bit 4 set the reference vinculación must be a boxed decimal that
                    // exists; a DBNull.Value there fails the cast before the lookup.
                    if (!BDGenerales.ValidarVinculacion((decimal)RefNumVinculacion))
                        throw new ApplicationException("La Vinculaacion de Referencia no existe , RefNumVinculacion=" + RefNumVinculacion);
                }

                using (VinculacionDetBD VincDetBD = new VinculacionDetBD(Motor))
                {
                    // The start date may not precede the hiring date. The retirement date equals
                    // the fixed value in fechaReferencia when there is none, and in that case both
                    // retirement checks are skipped.
                    DateTime FechaIngresoEmpresa = VincDetBD.FechaIngresoEmpresa(NumVinculacion);
                    DateTime FechaRetiro = VincDetBD.ObtenerFechaRetiro(NumVinculacion);
                    if (FechaIni < FechaIngresoEmpresa)
                        throw new ApplicationException("No se puede Ingresar Novedad por que la Fecha Inicial es Menor a la Fecha  de Ingreso a la Empresa.");
                    var fechaReferencia = new DateTime(1900, 1, 1);
                    if (FechaRetiro != fechaReferencia && FechaRetiro < FechaIni)
                        throw new ApplicationException("No se puede Ingresar Novedad por que la Fecha Inicial es Mayor a la Fecha  de Retiro.");
                    // An open FechaFin is not compared with the retirement date; only a closed one
                    // later than retirement is rejected.
                    if (FechaRetiro != fechaReferencia && FechaFin != DBNull.Value && FechaRetiro < (DateTime)FechaFin)
                        throw new ApplicationException("No se puede Ingresar Novedad por que la Fecha Final es Mayor a la Fecha  de Retiro.");
                }

                // Imported rows are rejected when the same vinculación, start date, novelty code
                // and origin already exist, so re-running an import file does not duplicate rows.
                if (Origen == 6)
                    if (BDGenerales.ExisteRegistroVinculacionDet(NumVinculacion, FechaIni, CodVinculacionNovedad, Origen))
                        throw new ApplicationException("Este Registro ya fue Importado.");
            }
        }

        /// <summary>
        /// Passes all values straight to the data layer with two empty trailing strings; unlike
        /// Insertar it runs no validation and no confirmation step, so callers must check values
        /// themselves.
        /// </summary>
        public void Actualizar(decimal CodEmpleado, decimal VinculacionDet, decimal NumVinculacion, object FechaIniLiq, object FechaFinLiq,
                               object FechaLiqRetroActivo, object FechaIni, object FechaFin,
                               decimal CodEsquema, string CodCargoEmpresa,
                               decimal CodNivelContratacion, decimal CodFrecuencia, decimal CodDedicacionLaboral, string CodCentroCosto,
                               decimal Basico, decimal CodTurno, decimal CodSituacionLaboral, Object CodEncargo, Object BasicoEncargo,
                               decimal CodGrupoRiesgo, Object CodSucursal, string CodDependencia, string ManejaPuntos,
                               decimal CodVinculacionNovedad, decimal CodArea, decimal CodCiudadUbicacionLaboral, decimal TipoReg, Object RefNumVinculacion,
                               decimal RealVinculacionDet, Object RefVinculacionDet, Object CodAreaEducativa, Object CodAreaEducativaTecnica,
                               Object CodNivelEducacion, Object CodNivelDicta, decimal CodVinculacionTipo, Object Obs,
                               Object CodActoAdministrativo, Object FechaActoAdministrativo, Object NumeroActoAdministrativo, DateTime FechaCreacion,
                               string Usuario, decimal HorasTrab, string Grado, object GradoEncargo)
        {
            bdVinculacionDet.Actualizar(CodEmpleado, VinculacionDet, NumVinculacion, FechaIniLiq, FechaFinLiq,
                               FechaLiqRetroActivo, FechaIni, FechaFin,
                               CodEsquema, CodCargoEmpresa,
                               CodNivelContratacion, CodFrecuencia, CodDedicacionLaboral, CodCentroCosto,
                               Basico, CodTurno, CodSituacionLaboral, CodEncargo, BasicoEncargo,
                               CodGrupoRiesgo, CodSucursal, CodDependencia, ManejaPuntos,
                               CodVinculacionNovedad, CodArea, CodCiudadUbicacionLaboral, TipoReg, RefNumVinculacion,
                               RealVinculacionDet, RefVinculacionDet, CodAreaEducativa, CodAreaEducativaTecnica,
                               CodNivelEducacion, CodNivelDicta, CodVinculacionTipo, Obs,
                               CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, FechaCreacion,
                               Usuario, HorasTrab, Grado, GradoEncargo, "", "");
        }

        /// <summary>
        /// Deletes the detail identified by vinculación and detail number through the shared data
        /// object, with no checks of its own.
        /// </summary>
        public void Borrar(decimal NumVinculacion, decimal VinculacionDet)
        {
            bdVinculacionDet.Borrar(NumVinculacion, VinculacionDet);
        }



        /// <summary>
        /// Decides whether the staffing-plan check applies for a given origin. Entry 804 must read
        /// "S"; then origins other than "6" and "8" always qualify, and "6" or "8" qualify only
        /// when entry 811 also reads "S". For example 804 = "S", 811 = "N" gives true for origin
        /// "1" and false for "6"; 804 = "N" gives false for every origin.
        /// </summary>
        public bool ValidarPlantaAutorizada(string Origen)
        {
            bool vinculacionVacanteValido = false;
            if (this.Motor.LeerConfiguracion((int)811, "N") == "S")
                vinculacionVacanteValido = true;
            if (this.Motor.LeerConfiguracion((int)804, "N") == "S" && ((Origen != "6" && Origen != "8") || (vinculacionVacanteValido && (Origen == "6" || Origen == "8"))))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns whether one more post of the cargo and dependency fits the staffing plan on the
        /// given date. Inside this method the two parameters named like the class constants hide
        /// those constants, so the bit values tested are the ones the caller passes, while
        /// T_REF_ADECUAMSIMULT is still the class constant 32.
        /// </summary>
        public bool ValidarPlantaAutorizadaModoI(string CodDependencia, string CodCargoEmpresa, string Fecha, int TipoReferencia,
                                         int T_REF_GENVACANTETEMP,int  T_REF_OCUVACANTETEMP, decimal NumVinculacion)
        {
            decimal dNumCargosAprobados = 0;
            decimal dNumCargosAsignados = 0;
            using (ClasesGeneralesBD BDGenerales = new ClasesGeneralesBD(Motor))
            {
                // A reference that generates a temporary vacancy without occupying one never
                // consumes a post, so it is accepted without counting.
                if (((TipoReferencia & T_REF_GENVACANTETEMP) == T_REF_GENVACANTETEMP) &&
                        !((TipoReferencia & T_REF_OCUVACANTETEMP) == T_REF_OCUVACANTETEMP))
                    return true;
                // For the simultaneous-adjustment bit only one post of that cargo and dependency
                // may be in exchange on the date; an existing one throws instead of returning
                // false.
                if ((TipoReferencia & T_REF_ADECUAMSIMULT) == T_REF_ADECUAMSIMULT)
                {
                    dNumCargosAsignados = BDGenerales.NumCargosxTipoReferencia(CodDependencia, CodCargoEmpresa, Fecha, T_REF_ADECUAMSIMULT);
                    if (dNumCargosAsignados > 0)
                        throw new ApplicationException("ya existe un CodCargoEmpresa: " + CodCargoEmpresa + " de la Dependencia: " + CodDependencia + " que esta en intercambio");
                    return true;
                }
                // Occupying a temporary vacancy draws on generated vacancies plus vacancies from
                // incapacity and vacations, and is measured against posts already occupied this
                // way.
                if ((TipoReferencia & T_REF_OCUVACANTETEMP) == T_REF_OCUVACANTETEMP)
                {
                    dNumCargosAprobados = BDGenerales.NumCargosxTipoReferencia(CodDependencia, CodCargoEmpresa, Fecha, T_REF_GENVACANTETEMP);
                    dNumCargosAprobados = dNumCargosAprobados + BDGenerales.VacantesTempxIncapacidad(CodDependencia, CodCargoEmpresa, Fecha);
                    dNumCargosAprobados = dNumCargosAprobados + BDGenerales.VacantesTempxVacaciones(CodDependencia, CodCargoEmpresa, Fecha);
                    dNumCargosAsignados = BDGenerales.NumCargosxTipoReferencia(CodDependencia, CodCargoEmpresa, Fecha, T_REF_OCUVACANTETEMP);
                }
                else
                {
                    // Ordinary posts compare the approved count with those assigned, passing the
                    // vinculación to the assigned-count query.
                    dNumCargosAprobados = BDGenerales.NumeroCargosAprobados(CodDependencia, CodCargoEmpresa, Fecha);
                    dNumCargosAsignados = BDGenerales.NumeroCargosAsignados(CodDependencia, CodCargoEmpresa, Fecha, NumVinculacion);
                }
                // Accepts only when one more post still fits: approved 3 with 2 assigned gives 3 <
                // 3, false, so true is returned; with 3 assigned, 3 < 4 holds and false is
                // returned.
                if (dNumCargosAprobados < (dNumCargosAsignados + 1))
                    return false;
                return true;
            }
        }

        /// <summary>
        /// Same staffing-plan rule as ModoI for an update, applied only when the cargo or
        /// dependency changes; the current values are read from the stored row of this vinculación
        /// and detail number.
        /// </summary>
        public bool ValidarPlantaAutorizadaModoU(decimal NumVinculacion, decimal VinculacionDet, string CodDependencia, string CodCargoEmpresa,
                                         string Fecha, int TipoReferencia, int T_REF_GENVACANTETEMP, int T_REF_OCUVACANTETEMP)
        {
            decimal dNumCargosAprobados = 0;
            decimal dNumCargosAsignados = 0;
            string sCodCargoEmpresa = "";
            string sCodDependencia = "";
            // The filter is built from the two decimals' text; LeerEscalar returns the column
            // value, and its ToString is compared with the new codes.
            string sWHERE = " NumVinculacion=" + NumVinculacion.ToString() + " and VinculacionDet=" + VinculacionDet.ToString();
            sCodCargoEmpresa = Motor.LeerEscalar("CodCargoEmpresa", "VinculacionDet_TPP", sWHERE, "").ToString();
            sCodDependencia = Motor.LeerEscalar("CodDependencia", "VinculacionDet_TPP", sWHERE, "").ToString();
            //si el codigo del cargo es diferente al anterior entonces si valida ya que debe sacar una vacante del anterior
            if (sCodCargoEmpresa != CodCargoEmpresa || sCodDependencia != CodDependencia)
            {
                using (ClasesGeneralesBD BDGenerales = new ClasesGeneralesBD(Motor))
                {
                    // The decision steps below repeat ModoI, including the precedence of the
                    // generate-only bit and the exception for a post already in exchange.
                    if (((TipoReferencia & T_REF_GENVACANTETEMP) == T_REF_GENVACANTETEMP) &&
                        !((TipoReferencia & T_REF_OCUVACANTETEMP) == T_REF_OCUVACANTETEMP))
                        return true;
                    if ((TipoReferencia & T_REF_ADECUAMSIMULT) == T_REF_ADECUAMSIMULT)
                    {
                        dNumCargosAsignados = BDGenerales.NumCargosxTipoReferencia(CodDependencia, CodCargoEmpresa, Fecha, T_REF_ADECUAMSIMULT);
                        if (dNumCargosAsignados > 0)
                            throw new ApplicationException("ya existe un CodCargoEmpresa:" + CodCargoEmpresa + " de la Dependencia:" + CodDependencia + " que esta en intercambio");
                        return true;
                    }
                    if ((TipoReferencia & T_REF_OCUVACANTETEMP) == T_REF_OCUVACANTETEMP)
                    {
                        dNumCargosAprobados = BDGenerales.NumCargosxTipoReferencia(CodDependencia, CodCargoEmpresa, Fecha, T_REF_GENVACANTETEMP);
                        dNumCargosAprobados = dNumCargosAprobados + BDGenerales.VacantesTempxIncapacidad(CodDependencia, CodCargoEmpresa, Fecha);
                        dNumCargosAprobados = dNumCargosAprobados + BDGenerales.VacantesTempxVacaciones(CodDependencia, CodCargoEmpresa, Fecha);
                        dNumCargosAsignados = BDGenerales.NumCargosxTipoReferencia(CodDependencia, CodCargoEmpresa, Fecha, T_REF_OCUVACANTETEMP);
                    }
                    else
                    {
                        dNumCargosAprobados = BDGenerales.NumeroCargosAprobados(CodDependencia, CodCargoEmpresa, Fecha);
                        // Here the assigned count is requested with 0 in place of the vinculación
                        // number.
                        dNumCargosAsignados = BDGenerales.NumeroCargosAsignados(CodDependencia, CodCargoEmpresa, Fecha, 0);
                    }
                    if (dNumCargosAprobados < (dNumCargosAsignados + 1))
                        return false;
                    return true;
                }
            }
            else
            {
                // An update that keeps both cargo and dependency does not change the post count,
                // so it is always accepted.
                return true;
            }
        }

        /// <summary>
        /// Begins a transaction and enforces that once a record of an employee has failed, later
        /// records of the same employee in the run are rejected. The transaction is begun before
        /// the check, so a rejected record still leaves one open on the Motor.
        /// </summary>
        public void ValidarTransaccion(string CodEmpleado, bool FlagTransaccion)
        {
            Motor.BeginTransaction();
            // The rejection needs both a repeated employee code and a false flag; a new employee
            // code is always accepted and becomes the code compared on the next call.
            if (sFlagCodEmpleado == CodEmpleado && FlagTransaccion == false)
                throw new ApplicationException("Rechazo. Por Registros Anteriores con error del Mismo Empleado");
            if (sFlagCodEmpleado != CodEmpleado)
                FlagTransaccion = true;
            sFlagCodEmpleado = CodEmpleado;
        }

        /// <summary>
        /// Third form of the staffing-plan check, driven by occurrence counts. It returns true at
        /// once unless the generate or occupy temporary-vacancy bit is set, so an ordinary post is
        /// never counted here.
        /// </summary>
        public bool ValidarPlantaAutorizadaII(decimal NumVinculacion, string CodDependencia, string CodDependenciaEmpleado, string CodCargoEmpresa,
                                              DateTime Fecha, int TipoReferencia)
        {
            decimal VacantesAprobadas = 0;
            decimal VacantesOcupadas = 0;
            decimal VacantesTemporales = 0;
            decimal AuxiliarVacante = 0;

            if ((TipoReferencia & T_REF_GENVACANTETEMP) == T_REF_GENVACANTETEMP ||
                (TipoReferencia & T_REF_OCUVACANTETEMP) == T_REF_OCUVACANTETEMP)
            {
                using (VinculacionDetBD VincDetBD = new VinculacionDetBD(Motor))
                {
                    // The simultaneous-adjustment bit is tested before the generate-only shortcut,
                    // so a reference with both bits still throws when a post is already in
                    // exchange.
                    if ((TipoReferencia & T_REF_ADECUAMSIMULT) == T_REF_ADECUAMSIMULT)
                    {
                        using (ClasesGeneralesBD BDGenerales1 = new ClasesGeneralesBD(Motor))
                        {
                            VacantesAprobadas = BDGenerales1.NumCargosxTipoReferencia(CodDependencia, CodCargoEmpresa, Fecha.ToShortDateString(), T_REF_ADECUAMSIMULT);
                        }

                        if (VacantesAprobadas > 0)
                            throw new ApplicationException("Ya existe un CodCargoEmpresa: " + CodCargoEmpresa + " de la Dependencia: " + CodDependencia + " que esta en intercambio");
                        return true;
                    }
                    if ((TipoReferencia & T_REF_GENVACANTETEMP) == T_REF_GENVACANTETEMP &&
                        !((TipoReferencia & T_REF_OCUVACANTETEMP) == T_REF_OCUVACANTETEMP))
                        return true;
                    // Counts apply only with the occupy bit; with the generate bit alone the
                    // method has already returned, so all three counts are read whenever the
                    // comparison below is reached.
                    if ((TipoReferencia & T_REF_OCUVACANTETEMP) == T_REF_OCUVACANTETEMP)
                    {
                        VacantesAprobadas = VincDetBD.OcurrenciaXDependenciaCargoEmpresa(CodDependencia, CodCargoEmpresa, Fecha);
                        VacantesOcupadas = VincDetBD.NumeroOcupadosPlanta(NumVinculacion, CodDependencia, CodCargoEmpresa, Fecha);
                        VacantesTemporales = VincDetBD.NumeroVacantesPlanta(NumVinculacion, CodDependencia, CodCargoEmpresa, Fecha);
                    }
                    // One extra vacancy is allowed when the generate bit is also set and the post
                    // is in the employee's own dependency.
                    if ((TipoReferencia & T_REF_GENVACANTETEMP) == T_REF_GENVACANTETEMP && CodDependencia == CodDependenciaEmpleado)
                        AuxiliarVacante = 1;
                    // Passes when approved exceeds occupied minus temporary minus the extra
                    // vacancy: approved 2, occupied 3, temporary 1 gives 2 > 2, false; with the
                    // extra vacancy it gives 2 > 1, true.
                    if (VacantesAprobadas > (VacantesOcupadas - VacantesTemporales - AuxiliarVacante))
                        return true;
                    return false;
                }

            }
            else
                return true;
        }

        /// <summary>
        /// Returns true when the given detail exists with TipoReg equal to T_REF_EXTERNA (4);
        /// LeerEscalar yields DBNull.Value when no row matches, which maps to false.
        /// </summary>
        public bool EsRegistroNoConfirmado (decimal NumVinculacion, decimal VinculacionDet)
        {
            // Motor.Sql.Numero renders each decimal as numeric SQL text.
            string sSQL = "SELECT 'X' FROM VinculacionDet_TPP vd WHERE TipoReg = " + Motor.Sql.Numero(T_REF_EXTERNA)
                        + " AND NumVinculacion = " + Motor.Sql.Numero(NumVinculacion)
                        + " AND VinculacionDet = " + Motor.Sql.Numero(VinculacionDet);
            object objTexto = Motor.LeerEscalar(sSQL, DBNull.Value);
            if (objTexto != System.DBNull.Value)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Prorates a monthly salary by hours when configuration entry 1100 reads "S": salary
        /// divided by the hours in entry 1084, times the hours worked. For example 3,000,000 over
        /// 240 hours with 120 worked gives 1,500,000. Otherwise the salary is returned unchanged.
        /// </summary>
        public decimal BasicoMesCalculado(decimal HorasMes, decimal BasicoMes)
        {
            decimal BasicoMesCalculado;
            // Entry 1084 is parsed before the switch is read, so a value that is not a number
            // throws FormatException even when prorating is off, and a value of 0 makes the
            // prorated path throw DivideByZeroException.
            decimal HorasLaboralesXMes = decimal.Parse(Motor.LeerConfiguracion((int)1084, "N"));
            if (Motor.LeerConfiguracion((int)1100, "N") == "S") //Indica el calculo del basico
                BasicoMesCalculado = (BasicoMes / HorasLaboralesXMes) * HorasMes;
            else
                BasicoMesCalculado = BasicoMes;

            return BasicoMesCalculado;
        }

        /// <summary>
        /// Returns whether the cargo code appears in a comma-separated list. Entries are compared
        /// exactly, without trimming: in "A, B" the second entry is " B", so "B" does not match,
        /// and an empty list text yields one empty entry.
        /// </summary>
        public bool ValidarCargosParaAreaEducativa(string CodCargoEmpresa, string ValoresConfiguracion)
        {
            string[] arrIdentificacion = ValoresConfiguracion.Split(',');
            bool ContieneCargo = false;
            foreach (string strCargoEmpresa in arrIdentificacion)
            {
                if (CodCargoEmpresa == strCargoEmpresa)
                {
                    ContieneCargo = true;
                    break;
                }
            }

            return ContieneCargo;
        }

        /// <summary>
        /// Returns the liquidation start date to use: the given date when the payroll schedule
        /// allows it, otherwise the day after the end returned by FrecuenciaFechaFin for the pay
        /// frequency.
        /// </summary>
        public void ValidarCronograma(string sOrigen, bool bNoConfirmado, bool bEsProyectado, DateTime dtFechaInicialLiq, decimal dCodFrecuencia,
                                       out DateTime dtFechaIniLiquidacion)
        {
            DateTime dtFechaFin;
            DateTime dtFechaIni = DateTime.MinValue;
            // Only ApplicationException with a non-empty message moves the date; any other
            // exception type propagates to the caller unchanged.
            try
            {
                VerificarCronograma(sOrigen, bNoConfirmado, bEsProyectado, dtFechaInicialLiq, dCodFrecuencia);
            }
            catch (ApplicationException ex)
            {
                if (ex.Message != "")
                {
                    using (UtilHGBD obU = new UtilHGBD(Motor))
                    {
                        dtFechaFin = obU.FrecuenciaFechaFin(dCodFrecuencia);
                        dtFechaIni = dtFechaFin.AddDays(1);
                    }
                }
            }

            // DateTime.MinValue marks that no move happened, so the caller's date passes through.
            dtFechaIniLiquidacion = (dtFechaIni == DateTime.MinValue ? dtFechaInicialLiq : dtFechaIni);
        }

        /// <summary>
        /// Opens a short-lived data object just for this check and disposes it before returning.
        /// </summary>
        public bool VerificarVinculacionDetLiq(decimal NumVinculacion, decimal VinculacionDet)
        {
            using (VinculacionDetBD VincDetBD = new VinculacionDetBD(Motor))
            {
                return VincDetBD.VerificarVinculacionDetLiq(NumVinculacion, VinculacionDet);
            }
        }

        /// <summary>
        /// Throws the schedule's own message when a new ingreso may not be recorded for the
        /// frequency. It returns without checking for origins "6" and "8", for projected records,
        /// and for dates after the frequency end, meaning on or after the day following it.
        /// </summary>
        private void VerificarCronograma(string Origen, bool NoConfirmado, bool EsProyectado, DateTime dtFechaIniLiquidacion, decimal dCodFrecuencia)
        {
            using (UtilHGBD obU = new UtilHGBD(Motor))
            {
                if (Origen == "6" || Origen == "8") // Importacion ó Migracion
                    return;
                if (EsProyectado)
                    return;
                DateTime dtFechaFin = obU.FrecuenciaFechaFin(dCodFrecuencia);
                dtFechaFin = dtFechaFin.AddDays(1);
                if (dtFechaIniLiquidacion >= dtFechaFin)
                    return;
                // Only dates inside the open period reach the schedule query for the ingresos
                // novelty type.
                EstadoCronograma oObj = obU.CronogramaNovedad(enumNovedadTipo.ingresos, null, dCodFrecuencia);
                if (!oObj.ObtenerEstado())
                    throw new ApplicationException(oObj.ObtenerMensaje().ToString());
            }
        }

        public decimal ObtenerJerarquiaNivelEdu(decimal NumVinculacion, decimal VinculacionDet)
        {
            return bdVinculacionDet.JerarquiaNivelEducacion(NumVinculacion, VinculacionDet);
        }
        
        /// <summary>
        /// The one-line lookups below delegate to the shared data object and return its result
        /// unchanged.
        /// </summary>
        public bool EsDependenciaVigente(string codDependencia, DateTime fecha)
        {
            return bdVinculacionDet.EsDependenciaVigente(codDependencia, fecha);
        }
        public decimal ObtenerCodOcurrenciaVinculacion(decimal codEmpleado, bool Ocurrencia = false)
        {
            return bdVinculacionDet.ObtenerCodOcurrenciaVinculacion(codEmpleado, Ocurrencia);
        }
        public decimal ObtenerCodOcurrenciaReservada(decimal codEmpleado)
        {
            return this.bdVinculacionDet.ObtenerCodOcurrenciaReservada(codEmpleado);
        }
        /// <summary>
        /// Returns true when the encargo code found for the reference is blank, whitespace or "0",
        /// and false for any other code.
        /// </summary>
        public bool EncargoReferenciaVinculacion(decimal Vinculacion, decimal VinculacionDetRef, decimal vinculacionEmpleado, string fechaCorte)
        {
            string CodigoEncargo = string.Empty;
             CodigoEncargo = bdVinculacionDet.EncargoReferenciaVinculacion(Vinculacion, VinculacionDetRef, vinculacionEmpleado, fechaCorte, true); 
            if (string.IsNullOrWhiteSpace(CodigoEncargo) || CodigoEncargo== "0")
                return true;
            else return false;
        }
        public bool EsEncargoVinculacionPrincipal(decimal Vinculacion, decimal VinculacionDetRef)
        {
            return bdVinculacionDet.EsEncargoVinculacionPrincipal(Vinculacion, VinculacionDetRef);
        }

        public bool cargoReferenciaVinculacionPropiedad(decimal Vinculacion, decimal VinculacionDetRef, decimal vinculacionEmpleado, string fechaCorte)
        {
            return bdVinculacionDet.cargoReferenciaVinculacionPropiedad(Vinculacion, VinculacionDetRef, vinculacionEmpleado, fechaCorte);
        }

        /// <summary>
        /// Deconstructs the pair returned by the data layer into the named tuple elements.
        /// </summary>
        public (decimal NumVinculacionRef, decimal NumVinculacionDetRef) vinculacionRef(decimal CodEmpleado, string FechaIni)
        {
            var (Vinculacion, VinculacionDetvincTemp) = bdVinculacionDet.VinculacionActualDet(CodEmpleado, FechaIni);
            return (Vinculacion, VinculacionDetvincTemp);
        }

        public decimal ObtenerCodEmpleado(decimal NumVinculacion)
        {
            return bdVinculacionDet.ObtenerCodEmpleado(NumVinculacion);
        }

        public decimal GetDependenceLevel(string CodDependencia)
        {
            return bdVinculacionDet.GetDependenceLevel(CodDependencia);
        }

        public string GetDependenceName(string CodDependencia)
        {
            return bdVinculacionDet.GetDependenceName(CodDependencia);
        }
        /// <summary>
        /// Sets the flag to true when the date lies before the frequency's start date, and to false
        /// otherwise, including when both are equal.
        /// </summary>
        public void ValidarFechasOcurrencia(DateTime dtFechaInicial, decimal Frecuencia, ref bool ValidaFechas)
        {
            using (VinculacionDetBD BDObj = new VinculacionDetBD(Motor))
            {
                DateTime dtFechaInicialFrec = BDObj.FechaIniFrecuencia_TCL(Frecuencia);
                if (dtFechaInicial < dtFechaInicialFrec)
                    ValidaFechas = true;
                else
                    ValidaFechas = false;

            }
        }
        public DateTime ObtenerFechaIniFrecuenciaXFrecuencia(decimal Frecuencia)
        {
            using (VinculacionDetBD OVincDetBD = new VinculacionDetBD(Motor))
            {
                return OVincDetBD.FechaIniFrecuencia_TCL(Frecuencia);
            }
        }

        /// <summary>
        /// The end date is turned into text and parsed back with the current culture's rules, so
        /// the stored value's text form must be a date readable in that culture.
        /// </summary>
        public DateTime ObtenerFechaFinFrecuenciaXFrecuencia(decimal Frecuencia)
        {
            using (VinculacionDetBD OVincDetBD = new VinculacionDetBD(Motor))
            {
                return DateTime.Parse(OVincDetBD.FechaFinFrecuencia_TCL(Frecuencia).ToString());
            }
        }

        /// <summary>
        /// The unboxing cast requires the data layer to return a DateTime; a DBNull.Value result
        /// throws InvalidCastException.
        /// </summary>
        public DateTime ObtenerFechaIniFrecuencia(decimal NumVinculacion)
        {
            using (VinculacionDetBD OVincDetBD = new VinculacionDetBD(Motor))
            {
                return (DateTime)OVincDetBD.FechaInicioFrecuencia(NumVinculacion);
            }
        }
        public bool ExisteGradoOcurrencia (string CodOcurrencia)
        {
            using (VinculacionDetBD OVincDetBD = new VinculacionDetBD(Motor))
            {
                return OVincDetBD.ExisteGradoOcurrencia (CodOcurrencia);
            }
        }
        /// <summary>
        /// Finds the first liquidation start date not already used by this detail. It begins at the
        /// entry date, or at the frequency start when the entry date is earlier, lets the schedule
        /// move it past a closed period, and then steps one day at a time while that date is taken.
        /// Only mode "I" writes the result; other modes keep the incoming value and fail if it is
        /// empty.
        /// </summary>
        public void ValidarFechas(decimal Numvinculacion, decimal VinculacionDet, decimal CodFrecuencia, string sFechaEntrada
                                         , string Origen, string Modo, ref string sFechaSalida)
        {
            bool ValidaOcurrencia = false;
            // A second instance on the same Motor serves the helper calls; its using block
            // disposes it and its own data object afterwards.
            using (VinculacionDetPrc obVDSrv = new VinculacionDetPrc(Motor))
            {
                bool bSalir = false;

                obVDSrv.ValidarFechasOcurrencia(EVROLIN.HG.Comun.Fecha.ParseFecha(sFechaEntrada), CodFrecuencia, ref ValidaOcurrencia);
                DateTime dtFechaIni;
                if (ValidaOcurrencia)
                    dtFechaIni = obVDSrv.ObtenerFechaIniFrecuenciaXFrecuencia(CodFrecuencia);
                else
                    dtFechaIni = EVROLIN.HG.Comun.Fecha.ParseFecha(sFechaEntrada);

                using (VinculacionDetBD VincDetBD = new VinculacionDetBD(Motor))
                {
                    // Each pass re-applies the schedule check to the current candidate before
                    // testing whether it is taken. For example, if the candidate and the next day
                    // are both used, the loop ends on the day after them. The loop only ends when
                    // a free date is found.
                    while (!bSalir)
                    {
                        DateTime datetemp;
                        obVDSrv.ValidarCronograma(Origen, true, false, dtFechaIni, CodFrecuencia, out datetemp);
                        if (datetemp != dtFechaIni)
                            dtFechaIni = datetemp;
                        if (!VincDetBD.ExisteFechaIniliq(Numvinculacion, VinculacionDet, dtFechaIni.ToShortDateString()))
                            bSalir = true;
                        else
                            dtFechaIni = dtFechaIni.AddDays(1);
                    }
                }

                if (Modo == "I")
                    sFechaSalida = dtFechaIni.ToShortDateString();

                if (sFechaSalida == "")
                    throw new ApplicationException("Error al calcular FechaIniLiq");

            }
        }


        /// <summary>
        /// Valida que la fecha de ingreso o continuidad sea menor o igual a una fecha fija, que depende de la configuración para identificar el cumplimiento
        /// de la condición. 
        /// </summary>
        /// <param name="Numvinculacion">
        /// Numvinculacion hace referencia a la Vinculacion del Funcionario.
        /// </param>
        /// <param name="CodEsquema">
        /// Código del esquema que se seleccionó desde el formulario. 
        /// </param>
        public string ValidarFecha(decimal Numvinculacion, decimal CodEsquema)
        {
            // Returns a message when the scheme is not allowed for the vinculación's dates and an
            // empty string when it is; callers test the text rather than catch an exception.
            using (VinculacionDetBD VincDetBD = new VinculacionDetBD(Motor))
            {
                // The rule is active only when entry 6239 reads "S"; otherwise the scheme is
                // always allowed.
                if (this.Motor.LeerConfiguracion(6239, "N") == "S")
                {
                    string configuracionFechaIngreso;
                    // Entry 6240 holds a scheme code and a cut-off date separated by a comma; with
                    // fewer than two parts the method returns the rejection message.
                    configuracionFechaIngreso = this.Motor.LeerConfiguracion(6240, "");
                    if (!string.IsNullOrWhiteSpace(configuracionFechaIngreso) && configuracionFechaIngreso.Split(',').Length > 1)
                    {
                        // The scheme code is parsed outside the try block, so a non-numeric code
                        // throws FormatException, while an unreadable date is turned into the
                        // rejection message.
                        decimal CodEsquemaConf = decimal.Parse(configuracionFechaIngreso.Split(',')[0].ToString());
                        DateTime FechaCorte;
                        try
                        {
                            FechaCorte = EVROLIN.HG.Comun.Fecha.ParseFecha(configuracionFechaIngreso.Split(',')[1].ToString());
                        }
                        catch (Exception)
                        {
                            return "El esquema seleccionado no es permitido para las fechas indicadas.";
                        }
                        // Only a failed date check combined with the configured scheme is
                        // rejected: with configured scheme 5, CodEsquema 5 gets the message and
                        // CodEsquema 7 gets an empty string; when the date check passes any scheme
                        // is allowed.
                        if (!VincDetBD.ValidarFechaIngresoOContinuidad(Numvinculacion, FechaCorte))
                        {
                            if (CodEsquema != CodEsquemaConf)
                                return string.Empty;
                            return "El esquema seleccionado no es permitido para las fechas indicadas.";
                        }
                        return string.Empty;
                    }
                    return "El esquema seleccionado no es permitido para las fechas indicadas.";
                }
                return String.Empty;
            }
        }
        public List<VinculacionDet_MPP> SeleccionarModeloPorCodEmpleado(decimal CodEmpleado)
        {
            using (VinculacionDetBD VincDetBD = new VinculacionDetBD(Motor))
            {
                return VincDetBD.SeleccionarModeloPorCodEmpleado(CodEmpleado);
            }

        }      
        public VinculacionDet_MPP SeleccionarUltimaVincDetExistente(decimal numVinculacion)
        {
            using (VinculacionDetBD OBVincDetBD = new VinculacionDetBD(Motor))
            {
                return OBVincDetBD.SeleccionarUltimaVincDetExistente(numVinculacion);
            }
        }

        public void ActualizarTipoVinculacion(decimal NumVinculacion, decimal VinculacionDet, decimal TipoVinculacion, decimal CodEmpleado)
        {
            using (VinculacionDetBD OBVincDetBD = new VinculacionDetBD(Motor))
            {
                OBVincDetBD.ActualizarTipoVinculacion(NumVinculacion, VinculacionDet, TipoVinculacion, CodEmpleado);
            }
        }
        public void ActualizarAumentoMesadaObs(decimal CodEmpleado, string Observacion, decimal NumVinculacion, string AccionTipo)
        {
            using (VinculacionDetBD VDBD = new VinculacionDetBD(Motor))
            {
                VDBD.ActualizarAumentoMesada(CodEmpleado, Observacion, NumVinculacion, AccionTipo);
            }
        }
        public string ObtenerAumentoObs(decimal CodSituacionLaboral)
        {
            using (VinculacionDetBD OBVinDetBD = new VinculacionDetBD(Motor))
            {
                return OBVinDetBD.ObtenerObsAumento(CodSituacionLaboral);
            }
        }
        /// <summary>
        /// Records a salary increase for the detail active at FechaIni. The previous value is the
        /// salary of the detail before the current one and the current value is Basico; the
        /// difference and the percentage come from these two. For example 1,000 to 1,100 gives a
        /// difference of 100 and 10 percent. The incoming VinculacionDetActual is replaced by the
        /// detail found for FechaIni.
        /// </summary>
        public void ActualizarAumentoMesadaNovedad(decimal CodEmpleado, decimal NumVinculacion, DateTime FechaIni,
                                                object RetiroFecha, string Observacion, decimal VinculacionDetActual, decimal Basico)
        {
            using (VinculacionDetBD VDBD = new VinculacionDetBD(Motor))
            {
                using (PensionadoBD PBD = new PensionadoBD(Motor))
                {
                    decimal Actual;
                    Actual = 0;
                    decimal Anterior;
                    Anterior = 0;
                    decimal Diferencia;
                    Diferencia = 0;
                    decimal Porcentaje;
                    Porcentaje = 0;
                    // The previous detail number comes back as text and is parsed with
                    // decimal.Parse, so an empty result throws FormatException.
                    string VincDetActualAnt = bdVinculacionDet.BuscarVinculacionDetActualAnterior2(NumVinculacion);
                    VinculacionDetActual = decimal.Parse(bdVinculacionDet.BuscarVinculacionDetxFecha(NumVinculacion, FechaIni).ToString());
                    Anterior = decimal.Parse(VDBD.SeleccionarBasicoAnterior(NumVinculacion, decimal.Parse(VincDetActualAnt)).ToString());
                    Actual = Basico;
                    Diferencia = Actual - Anterior;
                    // A zero previous salary gives 100 percent instead of dividing by zero.
                    Porcentaje = (Anterior.Equals(decimal.Zero)) ? 100 : ((Actual - Anterior) / Anterior) * 100;
                    // Both salaries are rounded to whole numbers through the "0" format before
                    // they are stored, while difference and percentage keep the unrounded values.
                    // A retirement date whose text equals that of the default DateTime is stored
                    // as DBNull.Value, and the row is marked with action "C".
                    PBD.ActualizarAumentoNovedad(CodEmpleado, FechaIni , FechaIni.Month,
                                                 FechaIni.Year, decimal.Parse(Anterior.ToString("0")), decimal.Parse(Actual.ToString("0")),
                                                 Observacion, (RetiroFecha.ToString().Equals(new DateTime().ToString()) ? DBNull.Value : RetiroFecha), DBNull.Value,
                                                 Motor.Certificado.Usuario, EVROLIN.HG.Comun.Fecha.ParseFecha(DateTime.Now.ToShortDateString()), Porcentaje, Diferencia,
                                                 DBNull.Value, NumVinculacion, "C", VinculacionDetActual);
                }
            }
        }
        /// <summary>
        /// Inserts an increase with values the caller has already computed; only the retirement
        /// date is looked up, and the default DateTime returned when there is none is stored as
        /// DBNull.Value.
        /// </summary>
        public void InsertarAumentoMesada(decimal CodEmpleado, DateTime FechaIni, decimal MesadaAnt, decimal MesadaInterna
                                , string Observacion, decimal Porcentaje, decimal DiferenciaValor, decimal NumVinculacion, string AccionTipo, decimal VinculacionDet)
        {
            using (PensionadoBD PBD = new PensionadoBD(Motor))
            {
                DateTime Retiro;
                Retiro = new DateTime();
                using (PensionadoPrc PrcPPP = new PensionadoPrc(Motor))
                {
                    Retiro = PrcPPP.SeleccionarFechaRetiro(CodEmpleado, NumVinculacion);
                }
                PBD.InsertarAumento(CodEmpleado, FechaIni, FechaIni.Month, FechaIni.Year,
                                    MesadaAnt, MesadaInterna, Observacion,
                                    (Retiro.ToString().Equals(new DateTime().ToString()) ? DBNull.Value : (object)Retiro), DBNull.Value,
                                    Motor.Certificado.Usuario, EVROLIN.HG.Comun.Fecha.ParseFecha(DateTime.Now.ToShortDateString()),
                                    Porcentaje, DiferenciaValor, DBNull.Value, NumVinculacion, AccionTipo,
                                    VinculacionDet);
            }
        }
        /// <summary>
        /// Same calculation as ActualizarAumentoMesadaNovedad, but inserts a new increase row
        /// instead of updating one; the rounding, the 100 percent rule for a zero previous salary
        /// and the "C" action are identical.
        /// </summary>
        public void InsertarAumentoMesada(decimal CodEmpleado, decimal NumVinculacion, DateTime FechaIni, Object RetiroFecha,
                                                 string Observacion, decimal VinculacionDetActual, decimal Basico)
        {
            using (VinculacionDetBD VDBD = new VinculacionDetBD(Motor))
            {
                using (PensionadoBD PBD = new PensionadoBD(Motor))
                {
                    decimal Actual;
                    Actual = 0;
                    decimal Anterior;
                    Anterior = 0;
                    decimal Diferencia;
                    Diferencia = 0;
                    decimal Porcentaje;
                    Porcentaje = 0;

                    string VincDetActualAnt = bdVinculacionDet.BuscarVinculacionDetActualAnterior2(NumVinculacion);
                    VinculacionDetActual = decimal.Parse(bdVinculacionDet.BuscarVinculacionDetxFecha(NumVinculacion, FechaIni).ToString());
                    Anterior = decimal.Parse(VDBD.SeleccionarBasicoAnterior(NumVinculacion, decimal.Parse(VincDetActualAnt)).ToString());
                    Actual = Basico;
                    Diferencia = Actual - Anterior;
                    Porcentaje = (Anterior.Equals(decimal.Zero)) ? 100 : ((Actual - Anterior) / Anterior) * 100;
                    PBD.InsertarAumento(CodEmpleado, FechaIni, FechaIni.Month, FechaIni.Year, decimal.Parse(Anterior.ToString("0")), decimal.Parse(Actual.ToString("0")),
                                        Observacion, (RetiroFecha.ToString().Equals(new DateTime().ToString()) ? DBNull.Value : RetiroFecha), DBNull.Value,
                                        Motor.Certificado.Usuario, EVROLIN.HG.Comun.Fecha.ParseFecha(DateTime.Now.ToShortDateString()),
                                        Porcentaje, Diferencia, DBNull.Value, NumVinculacion, "C", VinculacionDetActual);
                }
            }
        }
        /// <summary>
        /// Assigns the next sequence number within the model's vinculación, sets state "P" and
        /// origin 0, and inserts the row. The caller's model object is changed in place, so after
        /// the call it carries the assigned sequence.
        /// </summary>
        public void InsertarNovedadReliq(NovReliquidacion_MCL Modelo)
        {
            decimal secNovedad = Motor.SecuenciaCodigo("NOVRELIQUIDACION_TCL", "NUMVINCULACION", "SECUENCIANOVRELIQUIDACION", Modelo.NUMVINCULACION);
            Modelo.SECUENCIANOVRELIQUIDACION = secNovedad;
            Modelo.ESTADO = "P";
            Modelo.ORIGEN = 0;
            using (NovOcasionalBD BDObj = new NovOcasionalBD(Motor))
            {
                BDObj.InsertarNovedadReliq(Modelo);

            }
        }
        /// <summary>
        /// Returns true when the count for the vinculación and period, queried with 0 as the last
        /// argument, is above zero.
        /// </summary>
        public bool SeleccionarNovReq(decimal NumVinculacion, DateTime FechaIni, DateTime FechaFin)
        {
            using (NovOcasionalBD BDObj = new NovOcasionalBD(Motor))
            {
                if (BDObj.Seleccionar(NumVinculacion, FechaIni, FechaFin, 0) > 0)
                    return true;
                return false;
            }
        }
        /// <summary>
        /// Decides whether to create or update occurrence characteristics for a novelty and then
        /// delegates to CaracteristicaOcurrenciaPrc. An extension always proceeds. Otherwise, when
        /// no reference occurrence is given or the holder has no extension, and no reference
        /// characteristic exists on the date, it proceeds only if the vinculación is referenced by
        /// an occurrence or the employee covers an absence by frequency, and the novelty code is in
        /// the configured list.
        /// </summary>
        public void GestionarCaracteristicaOcurrencia(string FechaIni, decimal CodEmpleado, decimal NumVinculacion, string CodVinculacionNovedad
                                            , string CodOcurrenciaRef, bool EsProrroga = false, string FechaFinal = null)
        {
            bool EsOcurrenciaNovedad;
            // The configured text is a comma-separated list and each trimmed entry is compared
            // whole, so a code of "1" does not match a list such as "12,13".
            EsOcurrenciaNovedad = Motor.LeerConfiguracion(8117, "0").Split(',').Select(s => s.Trim()).Contains(CodVinculacionNovedad);

            using (CaracteristicaOcurrenciaPrc OPCaracteristicaOcurrencia = new CaracteristicaOcurrenciaPrc(Motor))
            {
                bool Gestionar = true;
                if (!EsProrroga)
                {
                    // The || short-circuits, so Convert.ToDecimal only runs on a non-blank
                    // reference code; FechaIni is converted with the current culture's date rules.
                    if (string.IsNullOrWhiteSpace(CodOcurrenciaRef) || !OPCaracteristicaOcurrencia.TitularConProrroga(CodEmpleado, NumVinculacion, Convert.ToDateTime(FechaIni), Convert.ToDecimal(CodOcurrenciaRef), FechaFinal))
                    {
                        if (!(OPCaracteristicaOcurrencia.OcurrenciaReferenciaCaracteristica(Convert.ToDateTime(FechaIni), NumVinculacion) > 0))
                            Gestionar = (OPCaracteristicaOcurrencia.OcurrenciaEnReferencia(NumVinculacion) > 0 || OPCaracteristicaOcurrencia.EncargadoxFrecuenciAusencia(CodEmpleado) > 0) && EsOcurrenciaNovedad;
                    }
                }
                // The configured-list result is also passed on, so the delegate knows whether the
                // novelty is one of those codes.
                if (Gestionar)
                    OPCaracteristicaOcurrencia.GestionarCaracterisricaOcurrencia(Convert.ToDateTime(FechaIni), CodEmpleado, NumVinculacion, null, true, CodOcurrenciaRef, EsProrroga, FechaFinal, EsOcurrenciaNovedad);
               
            }
        }
        /// <summary>
        /// Returns true when a characteristic already exists with this occurrence, holder employee
        /// and start date.
        /// </summary>
        public bool EsProrroga(decimal CodOcurrencia, decimal CodEmpleado, DateTime Fecha)
        {
            using (CaracteristicaOcurrenciaPrc OPCaracteristicaOcurrencia = new CaracteristicaOcurrenciaPrc(Motor))
            {
                // si ya existe la ocurrencia para el titular y la fecha es una prórroga
                decimal dConteoRegistros = OPCaracteristicaOcurrencia.Filtrar(new CaracteristicaOcurrencia_MEO()
                    {
                        CODOCURRENCIA = CodOcurrencia,
                        CODEMPLEADOTITULAR = CodEmpleado,
                        FECHAINICIAL = Fecha
                    }).ToList().Count();
                return dConteoRegistros > 0;
            }
        }
        /// <summary>
        /// The three counters below turn a count from CaracteristicaOcurrenciaPrc into a yes/no
        /// answer, true when it is above zero.
        /// </summary>
        public bool OcurrenciaEnReferencia(decimal NumVinculacion)
        {
            using (CaracteristicaOcurrenciaPrc OPCaracteristicaOcurrencia = new CaracteristicaOcurrenciaPrc(Motor))
            {
                decimal dConteoRegistros = OPCaracteristicaOcurrencia.OcurrenciaEnReferencia(NumVinculacion);
                return dConteoRegistros > 0;
            }
        }
        public bool EncargadoPorFecha(decimal NumVinculacion, DateTime Fecha)
        {
            using (CaracteristicaOcurrenciaPrc OPCaracteristicaOcurrencia = new CaracteristicaOcurrenciaPrc(Motor))
            {
                decimal dConteoRegistros = OPCaracteristicaOcurrencia.EncargadoPorFechas(NumVinculacion, Fecha);
                return dConteoRegistros > 0;
            }
        }
        public bool EncargadoPorTipoSituacionLaboral(decimal NumVinculacion, DateTime Fecha)
        {
            using (CaracteristicaOcurrenciaPrc OPCaracteristicaOcurrencia = new CaracteristicaOcurrenciaPrc(Motor))
            {
                decimal dConteoRegistros = OPCaracteristicaOcurrencia.EncargadoPorTipoSituacionLaboral(NumVinculacion, Fecha);
                return dConteoRegistros > 0;
            }
        }
        /// <summary>
        /// Deletes the characteristics matching holder, start date and occurrence; the date text is
        /// converted with the current culture's rules.
        /// </summary>
        public void EliminarCaracteristica(decimal CodEmpleado, string FechaIni, decimal Codocurrencia)
        {
            using (CaracteristicaOcurrenciaPrc OPCaracteristicaOcurrencia = new CaracteristicaOcurrenciaPrc(Motor))
            {
                OPCaracteristicaOcurrencia.Eliminar( new
                 CaracteristicaOcurrencia_MEO() {
                     CODEMPLEADOTITULAR = CodEmpleado,
                     FECHAINICIAL = Convert.ToDateTime(FechaIni),
                     CODOCURRENCIA = Codocurrencia
                 } , 0, 0);
            }
        }
        /// <summary>
        /// Returns a pair from BuscarNovedad for the detail before FechaIni, or a pair of empty
        /// strings when no previous detail is found or its number is not a decimal.
        /// </summary>
        public Tuple<string ,string > BuscarVinculacionDetAnterior(decimal NumVinculacion, string FechaIni)
        {
            using (VinculacionDetBD OBVincDetBD = new VinculacionDetBD(Motor))
            {
                string prefechaIni = OBVincDetBD.BuscarVinculacionDetAnterior(NumVinculacion, FechaIni);
                if (string.IsNullOrWhiteSpace(prefechaIni)) return Tuple.Create("", "");
                if (!decimal.TryParse(prefechaIni,out decimal  codigo) ) return Tuple.Create("", "");
                
                return OBVincDetBD.BuscarNovedad(NumVinculacion, codigo); 

            }
        }
    }
}
