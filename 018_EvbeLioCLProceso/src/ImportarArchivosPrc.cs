/*
 * Imports payroll novelty files one line at a time and writes one result message per line to a
 * companion file. Three kinds of input are handled: occasional novelties from delimited text,
 * periodic novelties from delimited text with an undo log, and occasional novelties plus an energy
 * record from a fixed-width 304-character layout. The Importar* methods open the file and choose a
 * line parser. Configuration 6425 switches to the layouts keyed by document type and number. They
 * count successes and failures and report progress through ProcesoEstadoBD. Each parser validates
 * fields, resolves the employee's current vinculación, checks the payment schedule and inserts,
 * leaving its explanation in the shared sRespuesta and sMensajeError fields, which callers clear
 * before each line and read afterwards.
 */
using System;
using System.Linq;
using System.Data;
using System.Text;
using System.IO;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EvbeLio.PP.BD;
using EvbeLio.CL.BD;
using ClasesGeneralesBD = EvbeLio.PP.BD.ClasesGeneralesBD;

namespace EvbeLio.CL.Proceso
{
    /// <summary>
    /// An instance keeps its per-line results in fields (sRespuesta, sMensajeError and the two
    /// DataTables), so lines on one instance must be processed one after another, and each result
    /// has to be read before the next parser call overwrites it.
    /// </summary>
    public class ImportarArchivosPrc
    {
        /// <summary>
        /// Database engine handed in by the constructor and passed to every BD and Prc helper
        /// created below; every configuration read (LeerConfiguracion) and sequence value also
        /// comes from it.
        /// </summary>
        private Motor Motor;
        /// <summary>
        /// Concept code used for the valsuscrip amount of a fixed-width line;
        /// ImportarNovOcasionalArchivoArchivo fills it from configuration 6561 before the loop, and
        /// bProcesarLineaNovOcasionalArchivo reads it on every line.
        /// </summary>
        public string ConceptoCons { get; set; }
        /// <summary>
        /// Concept code used for the valmedidor amount of a fixed-width line, filled from
        /// configuration 6562 together with ConceptoCons.
        /// </summary>
        public string ConceptoDeuda { get; set; }
        /// <summary>
        /// Result text of the last line parser or of ConvertirFecha. An empty value means "no error
        /// so far", which is why the callers set it to "" before each line and the parsers test it
        /// after each date conversion. On success it holds a message such as "Insercion realizada".
        /// </summary>
        private string sRespuesta;

        /// <summary>
        /// Prefix that the parsers build from the line's key fields and that the Importar* loops
        /// put in front of sRespuesta in the message file; every parser resets it at entry, so it
        /// never carries text from a previous line.
        /// </summary>
        private string sMensajeError = string.Empty;
        /// <summary>
        /// Employees already seen in the current fixed-width file, keyed by CodEmpleado. Its column
        /// and primary key are created in ImportarNovOcasionalArchivoArchivo, and Rows.Find in the
        /// line parser needs that key to exist.
        /// </summary>
        public DataTable EmpleadosLista = new DataTable("Empleados");
        /// <summary>
        /// Rows that one fixed-width line produces (one per concept with an amount), cleared at the
        /// start of every line; its six columns are also created in
        /// ImportarNovOcasionalArchivoArchivo.
        /// </summary>
        public DataTable DatosLista = new DataTable("RegistrosXEmpleado");

        /// <summary>
        /// Keeps the engine for later use; nothing here checks it for null, so a null engine only
        /// fails when a method first creates a helper with it.
        /// </summary>
        public ImportarArchivosPrc(Motor Motor)
        {
            this.Motor = Motor;
        }

        /// <summary>
        /// Thin wrapper over Directory.Exists, which answers false rather than throwing for a null,
        /// empty or malformed path or for a directory the process cannot read.
        /// </summary>
        public Boolean ExisteDirectorio(string sRuta)
        {
            if (Directory.Exists(sRuta))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Parses one delimited occasional-novelty line identified by employee code. Field order: 0
        /// employee, 1 concept, 2 occurrence date, 3 liquidation date, 4 value, 5 reference type, 6
        /// reference employee or dependency, 7 concept type, 8 act date, 9 act number, 10 payment
        /// month, 11 parameter, 12 act code, 13 and 14 licence start and end. It returns true only
        /// after Insertar succeeds; every other path returns false with the reason in sRespuesta.
        /// </summary>
        public bool bProcesarLineaNovOcasional(string sLinea, string sSeparador)
        {
            decimal dCodEmpleado;
            string[] vDatos;
            int iCantidad;
            string sConcepto;
            DateTime dFechaOcurrencia;
            DateTime dFechaLiquidacion;
            // Zero until the employee checks below assign the current vinculación; the insert at
            // the end uses whatever value this holds.
            decimal dNumVinculacion = decimal.Parse("0.0");
            // Optional columns start as DBNull.Value so that fields the line does not carry reach
            // Insertar as database nulls rather than as empty strings or zero.
            object dFechaPago = DBNull.Value;
            object iMesPago = DBNull.Value;
            object dFechaActoAdministrativo = DBNull.Value;
            object dNumActoAdministrativo = DBNull.Value;
            object dCodigoActoAdmin = DBNull.Value;
            string sEmpleadoRef = "";
            string sDependenciaRef = "";
            string sTipoReferencia = "";
            // Default concept type when field 7 is absent or empty; only "RJ", "RI" or "VN" can
            // replace it.
            string sConceptoTipo = "VN";

            // Every character in sSeparador acts as a separator on its own, so ";|" splits on
            // either character, and adjacent separators give empty fields rather than being
            // merged.
            vDatos = sLinea.Split(sSeparador.ToCharArray());
            // iCantidad is the last index, not the field count: a line with 7 fields such as
            // "1234;C01;15/03/2024;31/03/2024;500;N;" gives 6. All later size tests compare
            // against this index.
            iCantidad = vDatos.GetUpperBound(0);
            sMensajeError = string.Empty;
            // At least 7 fields (indexes 0 to 6) are needed, because fields up to index 6 are read
            // without further length checks in the docente branch.
            if(iCantidad < 6)
            {
                sRespuesta = "La linea del archivo no tiene los campos requeridos.";
                return false;
            }

            string sValor;
            sValor = vDatos[0].ToString();
            // The employee code is checked as numeric before decimal.Parse, so a non-numeric code
            // is reported here instead of surfacing as an exception text.
            if (!Validar.EsNumero(sValor))
            {
                sRespuesta = "El código del empleado no es válido.";
                return false;
            }
            dCodEmpleado = decimal.Parse(sValor);

            sConcepto = vDatos[1].ToString();

            // Starts the log prefix, e.g. employee 1234 and concept C01 give "| 1234 | C01 | ";
            // the value is appended once it is parsed.
            sMensajeError = "| " + dCodEmpleado.ToString() + " | " + sConcepto + " | ";
            
            sValor = vDatos[2].ToString();
            // ConvertirFecha reports failure only by writing sRespuesta, so this test works only
            // because the caller emptied sRespuesta before calling this method.
            dFechaOcurrencia = ConvertirFecha(sValor, "Ocurrencia");
            if (sRespuesta != "") return false;
            
            sValor = vDatos[3].ToString();
            dFechaLiquidacion = ConvertirFecha(sValor, "Liquidacion");
            if (sRespuesta != "") return false;

            sValor = vDatos[4].ToString();
            if (!Validar.EsNumero(sValor))
            {
                sRespuesta = "Valor de novedad debe ser numérico.";
                return false;
            }
            decimal dValor = decimal.Parse(sValor);

            // After the value the prefix reads like "| 1234 | C01 | 500 | ", which
            // ImportarNovOcasional writes before sRespuesta.
            sMensajeError = sMensajeError + dValor.ToString() + " | " ;

            string sParametro = string.Empty;
            // The parameter's position depends on the line size: index 14 or 13 (15 or 14 fields)
            // reads field 11, index 10 (11 fields) reads field 10, and any other size leaves it
            // empty.
            if(iCantidad == 14)
                sParametro = vDatos[11].ToString();
            else if(iCantidad == 13)
                sParametro = vDatos[11].ToString();
            else if(iCantidad == 10)
                sParametro = vDatos[10].ToString();

            // Licence dates are taken as raw text, with no date conversion, and are read for
            // docente and non-docente employees alike; lines shorter than 14 or 15 fields leave
            // them empty.
            string sParamFechaInicioLicencia = string.Empty;
            if (iCantidad > 12)
                sParamFechaInicioLicencia = vDatos[13].ToString();
            string sParamFechaFinLicencia = string.Empty;
            if (iCantidad > 13)
                sParamFechaFinLicencia = vDatos[14].ToString();

            // The two helpers stay open for all employee checks; every failure inside returns
            // false with a message, so reaching the code after these blocks means the employee and
            // line structure were accepted.
            using (NovOcasionalPrc oNovOcasio = new NovOcasionalPrc(Motor))
            {
                using (UtilCLBD empleado = new UtilCLBD(Motor))
                {
                    // The vinculación is resolved in a fixed order: active employee, at least one
                    // vinculación, exactly one active one, then its number.
                    // ObtieneVinculacionActual2 returning -1 marks an administrative situation
                    // rather than a missing employee.
                    if (empleado.EsEmpleadoActivo(dCodEmpleado))
                    {
                        dNumVinculacion = decimal.Parse("0");
                        if (empleado.ValidarVinculaciones(dCodEmpleado) > 0)
                        {
                            if (empleado.ExisteUnicaVinculacionActiva2(dCodEmpleado))
                            {
                                dNumVinculacion = empleado.ObtieneVinculacionActual2(dCodEmpleado);
                                if (dNumVinculacion == -1)
                                {
                                    sRespuesta = "No existe empleado o este se encuentra con novedad administrativa.";
                                    return false;
                                }   
                            }
                            else
                            {
                                sRespuesta = "El Empleado no tiene Vinculacion actual o se encuentra en una situación laboral que no genera pago";
                                return false;
                            }
                        }
                        else
                        {
                            sRespuesta = "Funcionario retirado de la entidad.";
                            return false;
                        }

                        using (VinculacionDetBD ExisteBD = new VinculacionDetBD(Motor))
                        {
                            // BuscarVinculacionDetActual returns text that is parsed here; zero
                            // means no active detail, and text that does not parse throws out of
                            // this method to the caller's catch.
                            decimal numDetVinculacionDetalle = decimal.Parse(ExisteBD.BuscarVinculacionDetActual(dNumVinculacion));
                            if (numDetVinculacionDetalle == 0)
                            {
                                sRespuesta = "Empleado no existe o no se encuentra activo.";
                                return false;
                            }
                        }


                        // Teachers use field 5 as a reference type ("S" employee, "D" dependency,
                        // "N" none); other employees go straight to the concept type in field 7.
                        if (oNovOcasio.EsDocente(dNumVinculacion))
                        {
                            if (iCantidad < 5)
                            {
                                sRespuesta = "La linea del archivo no tiene los campos requeridos.";
                                return false;
                            }
                            // The raw reference letter is also passed to Insertar as
                            // sTipoReferencia, whatever branch follows.
                            sValor = vDatos[5].ToString();
                            sTipoReferencia = sValor;

                            // With "S", field 6 must name another existing employee with a current
                            // vinculación; the number stored in sEmpleadoRef is that employee's
                            // vinculación, not the employee code.
                            if (sValor == "S")
                            {
                                sValor = vDatos[6].ToString();
                                if (!Validar.EsNumero(sValor))
                                {
                                    sRespuesta = "Código empleado de referencia no valido.";
                                    return false;
                                }
                                else
                                {
                                    using (UtilCLBD oUtilCL = new UtilCLBD(Motor))
                                    {
                                        bool empleadoExiste = oUtilCL.ValidarEmpleado(decimal.Parse(sValor));
                                        if (empleadoExiste)
                                        {
                                            if (decimal.Parse(sValor) == dCodEmpleado)
                                            {
                                                // This branch and the two messages below set
                                                // sRespuesta without returning, so processing
                                                // continues and the line is rejected only by the
                                                // empty-sRespuesta test before the insert.
                                                sRespuesta = "El empleado y empleado de referencia no pueden ser el mismo.";
                                            }
                                            else
                                            {
                                                sEmpleadoRef = sValor;
                                                // Replaces the employee code in sEmpleadoRef with
                                                // the reference employee's current vinculación; -1
                                                // means the reference employee is retired.
                                                decimal dNumvinculacionRef = oUtilCL.ObtieneVinculacionActual2(decimal.Parse(sEmpleadoRef));
                                                if (dNumvinculacionRef != -1)
                                                    sEmpleadoRef = dNumvinculacionRef.ToString();
                                                else
                                                    sRespuesta = "El empleado de referencia esta retirado.";
                                            }
                                        }
                                        else
                                        {
                                            sRespuesta = "El empleado de referencia no existe.";
                                        }
                                    }

                                }
                            }
                            else if (sValor == "D")
                            {
                                // With "D", field 6 is taken as the dependency code; any non-empty
                                // text is accepted here without a database lookup.
                                sValor = vDatos[6].ToString();
                                if (sValor == "")
                                {
                                    sRespuesta = "Código de dependencia no valido.";
                                    return false;
                                }
                                else
                                {
                                    sDependenciaRef = sValor;
                                }
                            }
                            else
                            if (sValor == "N")
                            {
                                // With "N", field 7, when present and non-empty, must be one of
                                // the three concept types; the "S" and "D" branches keep the
                                // default "VN".
                                if (iCantidad > 6)
                                {
                                    sValor = vDatos[7];
                                    if (sValor != "")
                                    {
                                        if (sValor == "RJ" || sValor == "RI" || sValor == "VN")
                                        {
                                            sConceptoTipo = sValor;
                                        }
                                        else
                                        {
                                            sRespuesta = "El Concepto Tipo no corresponde a Niguno de los Tipos Establecidos ('RI','RJ','VN')";
                                            return false;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                sRespuesta = "Valor de referencia no valido.";
                                return false;
                            }
                            // With at least 9 fields, field 8 is the act date (blank means null)
                            // and field 9 the act number, limited to 30 characters.
                            if (iCantidad > 7)
                            {
                                sValor = vDatos[8].ToString();
                                if (string.IsNullOrWhiteSpace(sValor))
                                    dFechaActoAdministrativo = System.DBNull.Value;
                                else
                                {
                                    dFechaActoAdministrativo = ConvertirFecha(sValor, "Acto Administrativo");
                                    if (!string.IsNullOrWhiteSpace(sRespuesta))
                                        return false;
                                }

                                // An over-long act number only sets sRespuesta, so later steps
                                // still run and the line fails at the final sRespuesta check.
                                sValor = vDatos[9].ToString();
                                if(string.IsNullOrWhiteSpace(sValor))
                                    dNumActoAdministrativo = DBNull.Value;
                                else if(sValor.Length>30)
                                    sRespuesta = "Tamaño de NumActoAdministrativo no valido.";
                                else
                                    dNumActoAdministrativo = sValor;
                            }
                            // Only 15-field lines (index 14) supply the payment month (field 10,
                            // passed as raw text) and the numeric act code (field 12).
                            if (iCantidad > 13)
                            {
                                iMesPago = vDatos[10];

                                sValor = vDatos[12].ToString();
                                if (string.IsNullOrWhiteSpace(sValor))
                                    dCodigoActoAdmin = DBNull.Value;
                                else if(Validar.EsNumero(sValor))
                                    dCodigoActoAdmin = decimal.Parse(sValor);
                                else
                                {
                                    sRespuesta = "El codigo del acto administrativo debe ser numérico.";
                                    return false;
                                }
                            }
                            // Teachers' lines may not exceed 15 fields; longer ones are rejected
                            // after all previous fields have already been parsed.
                            if(iCantidad > 14)
                            {

                                sRespuesta = "El archivo debe contener 14 columnas";
                                return false;
                            }
                        }
                        else
                        {
                            // Non-teaching employees read the concept type from field 7 with the
                            // same three allowed values.
                            if (iCantidad > 6)
                            {
                                sValor = vDatos[7];
                                if (sValor != "")
                                {
                                    if (sValor == "RJ" || sValor == "RI" || sValor == "VN")
                                    {
                                        sConceptoTipo = sValor;
                                    }
                                    else
                                    {
                                        sRespuesta = "El Concepto Tipo no corresponde a Niguno de los Tipos Establecidos ('RI','RJ','VN')";
                                        return false;
                                    }
                                }
                            }
                            // For non-teaching lines, 9 or 10 fields (index 8 or 9) are rejected;
                            // from 11 fields on, fields 8 and 9 are the act date and number, and
                            // payment month and act code stay null.
                            if (iCantidad > 7)
                            {
                                if (iCantidad > 9)
                                {
                                    sValor = vDatos[8].ToString();
                                    if (string.IsNullOrWhiteSpace(sValor))
                                        dFechaActoAdministrativo = System.DBNull.Value;
                                    else
                                    {
                                        dFechaActoAdministrativo = ConvertirFecha(sValor, "Fecha Acto Administrativo");
                                        if (!string.IsNullOrWhiteSpace(sRespuesta))
                                            return false;
                                    }

                                    sValor = vDatos[9].ToString();
                                    if (string.IsNullOrWhiteSpace(sValor))
                                        dNumActoAdministrativo = DBNull.Value;
                                    else if (sValor.Length > 30)
                                        sRespuesta = "Tamaño de NumActoAdministrativo no valido.";
                                    else
                                        dNumActoAdministrativo = sValor;
                                }
                                else
                                {
                                    sRespuesta = "El archivo debe contener 10 columnas";
                                    return false;
                                }
                            }
                        }
                    }
                    else
                    {
                        sRespuesta = "Empleado no existe o no se encuentra activo" ;
                        return false;
                    }

                }
            }

            // The UtilCLBD opened here is not used inside; the block only encloses the final check
            // and insert.
            using (UtilCLBD UTIL = new UtilCLBD(Motor))
            {
                // Any message left in sRespuesta by the non-returning checks above stops the
                // insert here.
                if (sRespuesta == "")
                {


                    using (NovOcasionalPrc oNovOcasional = new NovOcasionalPrc(Motor))
                    {
                        try
                        {
                            DateTime dFechaCorte;
                            // The liquidation date is turned into a short date string and back
                            // before the schedule check, so only the calendar day is compared.
                            oNovOcasional.ValidarCronograma("R", dNumVinculacion, Fecha.ParseFecha(DateTime.Parse(dFechaLiquidacion.ToString()).ToShortDateString()), out dFechaCorte);
                            // The schedule returns the cutoff it would accept; any other date,
                            // earlier or later, is rejected, and the message names the cutoff.
                            if (dFechaCorte != DateTime.Parse(dFechaLiquidacion.ToString()))
                            {
                                sRespuesta = "No hay un cronograma vigente para este tipo de novedad. Fecha liquidación invalida. Debe ingresar una fecha igual o mayor a " + dFechaCorte.ToShortDateString();
                                return false;
                            }

                            // The schedule check and the insert share one try, so an exception
                            // from either becomes the line's message.
                            oNovOcasional.Insertar(dNumVinculacion, sConcepto, sConceptoTipo, dFechaLiquidacion, dFechaOcurrencia,
                                "N", dValor, 6, 0, dCodigoActoAdmin, dFechaActoAdministrativo, dNumActoAdministrativo, dFechaPago,
                                "ND", sParametro, iMesPago, sEmpleadoRef, sTipoReferencia, sDependenciaRef, sParamFechaInicioLicencia, sParamFechaFinLicencia);
                            // On success sRespuesta holds this confirmation, which the import loop
                            // writes after the log prefix.
                            sRespuesta = "Insercion realizada";
                            return true;
                        }
                        catch (Exception ex)
                        {
                            sRespuesta = ex.Message;
                            return false;
                        }
                    }
                }
                else
                    return false;
            }
        }
        /// <summary>
        /// Parses one fixed-width line of exactly 304 characters that carries a customer's energy
        /// bill. It finds the employee by document number, derives two dates from the vinculación's
        /// frequency and retirement, queues one occasional novelty per non-zero amount in
        /// DatosLista, inserts them, and then stores the full record through EnergiaPrc. It depends
        /// on ImportarNovOcasionalArchivoArchivo having built the DataTables and concept codes.
        /// Malformed numeric or date fields throw out of this method, and the caller records the
        /// exception text.
        /// </summary>
        public bool bProcesarLineaNovOcasionalArchivo(string sLinea)
        {
            decimal dCodEmpleado, dNumVinculacion;
            DateTime dFecha = new DateTime();
            DateTime dFechaOcurrencia;
            DateTime dFechaLiquidacion = new DateTime();
            string sConceptoTipo = "VN";

            string Apellido1, Nombre1;

            // Copies of the configured concept codes: the consumption concept is used for
            // valsuscrip and the reconnection concept for valmedidor below.
            string ConceptoConsumo = ConceptoCons;
            string ConceptoReconexion = ConceptoDeuda;

            // DatosLista holds only this line's rows, so the insert loop below never sees rows of
            // an earlier line.
            DatosLista.Clear();

            sMensajeError = string.Empty;

            // When configuration 6923 is "S", amounts of zero are still queued as novelties;
            // otherwise only positive amounts are.
            bool importarConceptosConValorCero = Motor.LeerConfiguracion(6923, "N").Equals("S");

            // The layout is positional, so a line of any other length is rejected before any
            // substring is taken; a trailing space or a missing character is enough to fail.
            if (sLinea.Length != 304)
            {
                sRespuesta = "La linea del archivo no tiene los campos requeridos.";
                return false;
            }

            // Offsets follow the fixed layout: company 0-3, contract 4-10, period 11-20, three
            // 30-character text fields, document 111-135, then 15-character amounts from 136,
            // codes and yyyyMMdd dates up to 303.
            string     idempresa = sLinea.Substring(0, 4);
            string     contrato = sLinea.Substring(4, 7);
            string     periodo = sLinea.Substring(11, 10);
            string     tipodocumento = sLinea.Substring(21, 30).Trim();
            string     numerodocumento = sLinea.Substring(51, 30).Trim();
            string     cliente = sLinea.Substring(81, 30).Trim();
            string     sNumDocumento = sLinea.Substring(111, 25).Trim();
            // The consumption amount is trimmed and its last two characters dropped: "
            // 1234500" becomes "12345", so 12345. A field of "00" gives 0. A blank field leaves an
            // empty string after trimming, and Substring with a negative length throws.
            decimal vconsumo = sLinea.Substring(136, 15).Trim().ToString().Equals("00")? decimal.Parse("0.0") : decimal.Parse(sLinea.Substring(136, 15).Trim().ToString().Substring(0, sLinea.Substring(136, 15).Trim().Length - 2)).Equals(0) ? decimal.Parse("0.0") : decimal.Parse(sLinea.Substring(136, 15).Trim().ToString().Substring(0, sLinea.Substring(136, 15).Trim().Length - 2));
            // The reconnection amount follows the same rule as consumption, read from offset 151.
            decimal vreconexion = sLinea.Substring(151, 15).Trim().ToString().Equals("00") ? decimal.Parse("0.0") : decimal.Parse(sLinea.Substring(151, 15).Trim().ToString().Substring(0, sLinea.Substring(151, 15).Trim().Length - 2)).Equals(0) ? decimal.Parse("0.0") : decimal.Parse(sLinea.Substring(151, 15).Trim().ToString().Substring(0, sLinea.Substring(151, 15).Trim().Length - 2));
            // This nine-character amount is parsed as it stands, with no characters dropped:
            // "000000150" gives 150.
            decimal vacompon = decimal.Parse(sLinea.Substring(166, 9));
            // These amounts are not trimmed before the last two characters are cut, so leading
            // spaces stay and the parse accepts them: "000000000025000" gives 250.
            decimal valsuscrip = decimal.Parse(sLinea.Substring(175, 15).ToString().Substring(0, sLinea.Substring(175, 15).ToString().Length - 2));
            decimal valmedidor = decimal.Parse(sLinea.Substring(190, 15).ToString().Substring(0, sLinea.Substring(190, 15).ToString().Length - 2));
            decimal valmultam = decimal.Parse(sLinea.Substring(205, 15).ToString().Substring(0, sLinea.Substring(205, 15).ToString().Length - 2));
            decimal valmorasim = decimal.Parse(sLinea.Substring(220, 15).ToString().Substring(0, sLinea.Substring(220, 15).ToString().Length - 2));
            decimal promedio = decimal.Parse(sLinea.Substring(235, 15).ToString().Substring(0, sLinea.Substring(235, 15).ToString().Length - 2));
            // An approximate payment that is blank or shorter than two characters after trimming
            // becomes zero instead of throwing; otherwise its last two characters are dropped as
            // with the other amounts.
            decimal pagoaproxi = sLinea.Substring(250, 15).ToString().Trim().Length < 2 || sLinea.Substring(250, 15).ToString().Trim().Substring(0, sLinea.Substring(250, 15).ToString().Trim().Length - 2).Equals("") ? decimal.Zero : decimal.Parse(sLinea.Substring(250, 15).ToString().Trim().Substring(0, sLinea.Substring(250, 15).ToString().Trim().Length - 2));
            decimal codconcepto = decimal.Parse(sLinea.Substring(265, 3).ToString());
            // Dates stay as raw yyyyMMdd text here and are converted only when used, so a
            // malformed date fails later, after the employee has been recorded in EmpleadosLista.
            string     fechapago = sLinea.Substring(268, 8).ToString();
            string     diasmora = sLinea.Substring(276, 4).ToString();
            string diserie = sLinea.Substring(280, 4).ToString();
            string difactura = sLinea.Substring(284, 4).ToString();
            string fechaexpe = sLinea.Substring(288, 8).ToString();
            string fechavenci = sLinea.Substring(296, 8).ToString();

            #region NUEVA VALIDACION

            // The employee must resolve to a vinculación with an active detail and a frequency;
            // each lookup returns zero when nothing matches, and every zero stops the line with
            // its own message.
            using (EvbeLio.PP.BD.VinculacionBD ExisteBD = new EvbeLio.PP.BD.VinculacionBD(Motor))
            {
                // A document field that is not numeric makes decimal.Parse throw here, before any
                // configuration check.
                dCodEmpleado = ExisteBD.ObtenerCodEmpleadoxNumDocumento(decimal.Parse(sNumDocumento));

                using (NovOcasionalBD oNovOcasionalBD = new NovOcasionalBD(Motor))
                {
                    // Both configured concepts are checked on every line; an empty answer from
                    // ExisteConcepto means the concept is not configured, and the line is
                    // rejected.
                    if (oNovOcasionalBD.ExisteConcepto(ConceptoConsumo).Equals(""))
                    {
                        sRespuesta = "No existe la correcta configuracion para el Concepto " + ConceptoConsumo;
                        return false;
                    }
                }
                using (NovOcasionalBD oNovOcasionalBD = new NovOcasionalBD(Motor))
                {
                    if (oNovOcasionalBD.ExisteConcepto(ConceptoDeuda).Equals(""))
                    {
                        sRespuesta = "No existe la correcta configuracion para el Concepto " + ConceptoDeuda;
                        return false;
                    }
                }

                // Zero from ObtenerCodEmpleadoxNumDocumento means no employee has this document
                // number.
                if (!dCodEmpleado.Equals(decimal.Zero))
                {
                    dCodEmpleado = decimal.Parse( dCodEmpleado.ToString());
                }
                else
                {
                    sRespuesta = "No coincide ningún usuario con el tipo de documento y numero de documento importado";
                    return false;
                }

                dNumVinculacion = ExisteBD.ObtenerNumvinculacion(dCodEmpleado);
                if (dNumVinculacion.Equals(decimal.Zero))
                {
                    sRespuesta = "El Empleado asociado al numero de documento " + sNumDocumento + " no cuenta con una vinculacion activa";
                    return false;
                }

                decimal dNumDetVin = ExisteBD.ObtenerVinculacionDetActivo(dNumVinculacion);
                if (dNumDetVin.Equals(decimal.Zero))
                {
                    sRespuesta = "El Empleado asociado al numero de documento " + sNumDocumento + " no cuenta con una detalle de vinculacion activo";
                    return false;
                }

                // Zero frequency stops the line, as the comment below states, since the two
                // frequency dates are read with this code.
                decimal codFrecuenciaVin = ExisteBD.ObtenerFrecuenciaVinActiva(dNumVinculacion, dNumDetVin);
                //Si no encuentra frecuencia y es porque no tiene un cargo asignado actualmente del shh.
                if (codFrecuenciaVin.Equals(decimal.Zero))
                {
                    sRespuesta = "El Empleado asociado al numero de documento " + sNumDocumento + " no cuenta con un Codigo de frecuencia valido";
                    return false;
                }

                // The entry date comes back as an object and is read through ToString and
                // DateTime.Parse; a null or empty value makes the parse throw and the caller logs
                // the exception.
                Object dFechaVinculacion = ExisteBD.ObtenerFechaIngresoPorVinculacion(dNumVinculacion);
                DateTime dFechaRetiro = ExisteBD.ObtenerRetiroFecha(dNumVinculacion);
                DateTime MenorFechaInicioFrecuencia = ExisteBD.ObtenerFechaIniFrecxCodF(codFrecuenciaVin);
                DateTime MayorFechaFinFrecuencia = ExisteBD.ObtenerFechaFinFrecxCodF(codFrecuenciaVin);

                // Worked cases with a frequency from 01/03/2024 to 31/03/2024: entry 10/03/2024 is
                // first taken, then the third test replaces it with 31/03/2024; entry 15/01/2020
                // gives 01/03/2024; entry exactly 01/03/2024 matches no test and leaves DateTime's
                // default value.
                if (DateTime.Parse(dFechaVinculacion.ToString()) > MenorFechaInicioFrecuencia && DateTime.Parse(dFechaVinculacion.ToString()) < MayorFechaFinFrecuencia)
                    dFechaLiquidacion = DateTime.Parse(dFechaVinculacion.ToString());
                if (DateTime.Parse(dFechaVinculacion.ToString()) < MenorFechaInicioFrecuencia)
                    dFechaLiquidacion = MenorFechaInicioFrecuencia;
                if (DateTime.Parse(dFechaVinculacion.ToString()) > MenorFechaInicioFrecuencia)
                    dFechaLiquidacion = MayorFechaFinFrecuencia;

                // A retirement date that is not the default value is used whatever its position:
                // all three tests assign it, except when it equals the frequency start, where
                // dFecha keeps the default.
                if (dFechaRetiro != new DateTime())
                {
                    if (DateTime.Parse(dFechaRetiro.ToString()) > MenorFechaInicioFrecuencia && DateTime.Parse(dFechaRetiro.ToString()) < MayorFechaFinFrecuencia)
                        dFecha = dFechaRetiro;
                    if (DateTime.Parse(dFechaRetiro.ToString()) < MenorFechaInicioFrecuencia)
                        dFecha = dFechaRetiro;
                    if (DateTime.Parse(dFechaRetiro.ToString()) > MenorFechaInicioFrecuencia)
                        dFecha = dFechaRetiro;
                }
                else
                {
                    // Without a retirement date the novelty date is the frequency end, 31/03/2024
                    // in the example above.
                    dFecha = MayorFechaFinFrecuencia;
                }
            }

            #endregion


            string fechaactual;
            string fechaVenci;


            // A second line for the same employee in one file is rejected; Rows.Find works only
            // because the CodEmpleado primary key was set before the loop.
            if (EmpleadosLista.Rows.Find(dCodEmpleado) != null)
            {
                sRespuesta = "El Empleado asociado al numero de documento " + sNumDocumento + " cuenta con registros duplicados en la estructura, linea omitida";
                return false;
            }
            else
            {
                // The employee is recorded before the remaining steps, so a later line for the
                // same employee is rejected even when this line fails further on.
                EmpleadosLista.Rows.Add(new object[] { dCodEmpleado });
                if (sRespuesta != "") return false;
                // Expedition and due dates are converted from yyyyMMdd into current-culture
                // short-date text in Apellido1 and Nombre1, and parsed back only when
                // EnergiaPrc.Insertar is called.
                fechaactual = DateTime.ParseExact(fechaexpe, "yyyyMMdd", null).ToString("yyyy-MM-dd");
                dFechaOcurrencia = DateTime.Parse(fechaactual);
                Apellido1 = dFechaOcurrencia.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);

                fechaVenci = DateTime.ParseExact(fechavenci, "yyyyMMdd", null).ToString("yyyy-MM-dd");
                Nombre1 = DateTime.Parse(fechaVenci).ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);


                using (UtilCLBD UTIL = new UtilCLBD(Motor))
                {

                    // sRespuesta was emptied by the caller and is not written between there and
                    // here on the paths that reach this point, so this test passes on those paths.
                    if (sRespuesta == "")
                    {
                        // The non-short-circuit "|" evaluates both operands; for two bools the
                        // result matches "||".
                        if (valsuscrip > decimal.Zero | importarConceptosConValorCero)
                        {
                            // Column order matters: index 4 (FechaLiquidacion) receives dFecha and
                            // index 5 (FechaOcurrencia) receives dFechaLiquidacion, and the loop
                            // below reads them back by index.
                            DatosLista.Rows.Add(new object[] {
                                    dNumVinculacion,
                                    ConceptoConsumo,
                                    sConceptoTipo,
                                    valsuscrip,
                                    dFecha,
                                    dFechaLiquidacion
                            });
                        }

                        // The reconnection concept gets its own row with the meter amount, so one
                        // line can create zero, one or two novelties.
                        if (valmedidor > decimal.Zero | importarConceptosConValorCero)
                        {
                            DatosLista.Rows.Add(new object[] {
                                    dNumVinculacion,
                                    ConceptoReconexion,
                                    sConceptoTipo,
                                    valmedidor,
                                    dFecha,
                                    dFechaLiquidacion
                            });
                        }
                        using (NovOcasionalPrc oNovOcasional = new NovOcasionalPrc(Motor))
                        {
                            try
                            {
                                // With no positive amount (and 6923 off) nothing is inserted,
                                // sRespuesta stays empty, and the line is counted as failed with
                                // no reason text.
                                if (DatosLista.Rows.Count == 0)
                                    return false;

                                // Each row is checked and inserted in turn; a rejection returns at
                                // once, and nothing in this method removes a novelty inserted for
                                // an earlier row of the same line.
                                foreach (DataRow row in DatosLista.Rows)
                                {
                                    DateTime dFechaCorte;
                                    using (NovOcasionalBD dNovOca = new NovOcasionalBD(Motor))
                                    {
                                        // The duplicate check receives index 5 (dFechaLiquidacion)
                                        // before index 4 (dFecha); a result equal to 1 means a
                                        // matching novelty already exists.
                                        if (dNovOca.ExisteNovOcasional(decimal.Parse(row[0].ToString()), row[1].ToString(), row[2].ToString(), DateTime.Parse(row[5].ToString()), DateTime.Parse(row[4].ToString()), "", "").Equals(1))
                                        {
                                            sRespuesta = "El Empleado asociado al numero de documento " + sNumDocumento + " ya cuenta con una novedad vigente con para el concepto " + row[1].ToString();
                                            return false;
                                        }
                                    }
                                    // The schedule is checked against dFecha, the same date for
                                    // both rows, so a line fails on its first row when dFecha is
                                    // not the cutoff.
                                    oNovOcasional.ValidarCronograma("R", dNumVinculacion, Fecha.ParseFecha(DateTime.Parse(dFecha.ToString()).ToShortDateString()), out dFechaCorte);
                                    if (dFechaCorte != DateTime.Parse(dFecha.ToString()))
                                    {
                                        sRespuesta = "No hay un cronograma vigente para este tipo de novedad. Fecha liquidación invalida. Debe ingresar una fecha igual o mayor a " + dFechaCorte.ToShortDateString();
                                        return false;
                                    }
                                    // Index 4 (dFecha) goes into the slot that
                                    // bProcesarLineaNovOcasional fills with the liquidation date,
                                    // and index 5 goes into the occurrence slot.
                                    oNovOcasional.Insertar(dNumVinculacion, row[1].ToString(), sConceptoTipo, DateTime.Parse(row[4].ToString()), DateTime.Parse(row[5].ToString()),
                                        "R", decimal.Parse(row[3].ToString()), 6, 0, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value,
                                        "ND", "", "", string.Empty, string.Empty, "", "N", "", "", "", null, null);
                                    // The confirmation is overwritten for each row; after the loop
                                    // it reflects the last row inserted.
                                    sRespuesta = "Insercion realizada";

                                }

                                // The energy record is stored only after all novelties of the line
                                // were inserted; an exception here is caught below and the
                                // novelties stay inserted.
                                using (EnergiaPrc EN = new EnergiaPrc(Motor))
                                {
                                    // The payment date goes yyyyMMdd, then yyyy-MM-dd, then
                                    // dd/MM/yyyy text before the final DateTime.Parse, which reads
                                    // that text with the current culture; under a month-first
                                    // culture 05/03/2024 would be read as 3 May.
                                    EN.Insertar(idempresa, decimal.Parse(contrato), decimal.Parse(periodo), tipodocumento
                                       , numerodocumento, cliente, decimal.Parse(sNumDocumento), vconsumo, vreconexion, vacompon, valsuscrip, valmedidor, valmultam, valmorasim, promedio, pagoaproxi, codconcepto, DateTime.Parse(DateTime.Parse(DateTime.ParseExact(fechapago, "yyyyMMdd", null).ToString("yyyy-MM-dd")).ToString("dd/MM/yyyy")), decimal.Parse(diasmora), decimal.Parse(diserie), decimal.Parse(difactura), DateTime.Parse(Apellido1), DateTime.Parse(Nombre1), dFecha);
                                }

                                // True is returned only here, after every novelty and the energy
                                // record were stored.
                                return true;
                            }
                            catch (Exception ex)
                            {
                                // Exceptions from the duplicate check, schedule, inserts or date
                                // parsing inside the try become the line's message.
                                sRespuesta = ex.Message;
                                return false;
                            }
                        }
                    }
                    else
                        return false;
                }
            }
        }
        /// <summary>
        /// Occasional-novelty parser for the layout keyed by document. Fields: 0 document type, 1
        /// document number, 2 concept, 3 occurrence date, 4 liquidation date, 5 value, 6 reference
        /// type, 7 reference, 8 concept type, 9 act date, 10 act number, 11 payment month, 12
        /// parameter, 13 act code, 14 and 15 licence dates. Everything from the employee resolution
        /// on mirrors bProcesarLineaNovOcasional, with each index one higher.
        /// </summary>
        public bool bProcesarLineaNovOcasionalPensionado(string sLinea, string sSeparador)
        {
            decimal dCodEmpleado, dNumVinculacion;
            string[] vDatos;
            int iCantidad;
            string sConcepto;
            DateTime dFechaOcurrencia;
            DateTime dFechaLiquidacion;
            decimal dValor;
            string sConceptoTipo = "VN";
            object iMesPago = DBNull.Value;
            object dCodigoActoAdmin = DBNull.Value;
            object dFechaActoAdministrativo = DBNull.Value;
            object dNumActoAdministrativo = DBNull.Value;
            object dFechaPago = DBNull.Value;
            string sEmpleadoRef = "";
            string sDependenciaRef = "";
            string sTipoReferencia = "";

            vDatos = sLinea.Split(sSeparador.ToCharArray());
            iCantidad = vDatos.GetUpperBound(0);
            sMensajeError = string.Empty;
            // At least 8 fields (index 7) are required, one more than the employee-code layout
            // because the employee takes two fields.
            if (iCantidad < 7)
            {
                sRespuesta = "La línea del archivo no tiene los campos requeridos.";
                return false;
            }

            string sValor;

            // Document type and number must both be numeric before they are used in the lookups
            // below.
            sValor = vDatos[0].ToString();
            if (!Validar.EsNumero(sValor))
            {
                sRespuesta = "El campo CODTIPODOCUMENTO no es válido.";
                return false;
            }

            decimal dCodTipoDocumento = decimal.Parse(sValor);

            sValor = vDatos[1].ToString();
            if (!Validar.EsNumero(sValor))
            {
                sRespuesta = "El campo NUMDOCUMENTO debe ser numérico.";
                return false;
            }
            decimal dNumeroTipoDocumento = decimal.Parse(sValor);

            sConcepto = vDatos[2].ToString();

            // The log prefix shows the document number instead of an employee code, e.g. "|
            // 80123456 | C01 | ".
            sMensajeError = "| " + dNumeroTipoDocumento.ToString() + " | " + sConcepto + " | ";

            sValor = vDatos[3].ToString();
            dFechaOcurrencia = ConvertirFecha(sValor, "Ocurrencia");
            if (sRespuesta != "") return false;
            
            sValor = vDatos[4].ToString();
            dFechaLiquidacion = ConvertirFecha(sValor, "Liquidacion");
            if (sRespuesta != "") return false;
           
            sValor = vDatos[5].ToString();
            if (!Validar.EsNumero(sValor))
            {
                sRespuesta = "Valor de novedad debe ser numérico.";
                return false;
            }
            dValor = decimal.Parse(sValor);

            sMensajeError = sMensajeError + dValor.ToString() + " | " ;

            // The parameter comes from field 12 when the line has 14 fields (index 13) and from
            // field 11 when it has 12 (index 11); other sizes leave it empty.
            string sParametro = string.Empty;
            if (iCantidad == 13)
                sParametro = vDatos[12].ToString();
            if (iCantidad == 11)
                sParametro = vDatos[11].ToString();


            // Licence dates are read from fields 14 and 15 only on lines of 15 and 16 fields
            // respectively.
            string sValorFechaInicioLicRemunerada = string.Empty;
            if (iCantidad > 13)
                sValorFechaInicioLicRemunerada = vDatos[14].ToString();
            string sValorFechaFinLicRemunerada = string.Empty;
            if (iCantidad > 14)
                sValorFechaFinLicRemunerada = vDatos[15].ToString();

            

            // The employee code is resolved from the document: the type must exist, the pair must
            // match exactly one employee, and the lookup's answer is parsed as the employee code.
            using (ClasesGeneralesBD ExisteBD = new ClasesGeneralesBD(Motor))
            {
                if (string.IsNullOrWhiteSpace(ExisteBD.ValidarTipoDocumento(dCodTipoDocumento)))
                {
                    sRespuesta = "Tipo de documento no valido";
                    return false;
                }

                // True from ValidarDoblesEmpleados means several employees share the type and
                // number, so the line cannot pick one.
                if (ExisteBD.ValidarDoblesEmpleados(dCodTipoDocumento, dNumeroTipoDocumento.ToString(), false))
                {
                    sRespuesta = "El tipo de documento y numero de documento coincide con mas de un usuario";
                    return false;
                }

                string ExisteEmpleado = ExisteBD.ValidarEmpleadoPorNumeroDocumento(dCodTipoDocumento, dNumeroTipoDocumento.ToString());
                if (string.IsNullOrWhiteSpace(ExisteEmpleado))
                {
                    sRespuesta = "No coincide ningún usuario con el tipo de documento y numero de documento importado";
                    return false;
                }
                else
                {
                    dCodEmpleado = decimal.Parse(ExisteEmpleado);
                }
            }

            // From here the checks match the employee-code parser: active employee, one active
            // vinculación, a number other than -1, then an active detail.
            using (NovOcasionalPrc oNovOcasio = new NovOcasionalPrc(Motor))
            {
                using (UtilCLBD empleado = new UtilCLBD(Motor))
                {
                    if (empleado.EsEmpleadoActivo(dCodEmpleado))
                    {
                        dNumVinculacion = decimal.Parse("0");
                        if (empleado.ValidarVinculaciones(dCodEmpleado) > 0)
                        {
                            if (empleado.ExisteUnicaVinculacionActiva2(dCodEmpleado))
                            {
                                dNumVinculacion = empleado.ObtieneVinculacionActual2(dCodEmpleado);
                                if (dNumVinculacion == -1)
                                {
                                    sRespuesta = "No existe empleado o este se encuentra con novedad administrativa.";
                                    return false;
                                }
                            }
                            else
                            {
                                sRespuesta = "El Empleado no tiene Vinculacion actual o se encuentra en una situación laboral que no genera pago";
                                return false;
                            }
                        }
                        else
                        {
                            sRespuesta = "Funcionario retirado de la entidad.";
                            return false;
                        }

                        using (VinculacionDetBD ExisteBD = new VinculacionDetBD(Motor))
                        {
                            decimal numDetVinculacionDetalle = decimal.Parse(ExisteBD.BuscarVinculacionDetActual(dNumVinculacion));
                            if (numDetVinculacionDetalle == 0)
                            {
                                sRespuesta = "Empleado no existe o no se encuentra activo.";
                                return false;
                            }
                        }


                        if (oNovOcasio.EsDocente(dNumVinculacion))
                        {
                            if (iCantidad < 6)
                            {
                                sRespuesta = "La linea del archivo no tiene los campos requeridos.";
                                return false;
                            }
                            // For teachers, field 6 is the reference letter and field 7 its value;
                            // the same rules as the other layout apply.
                            sValor = vDatos[6].ToString();
                            sTipoReferencia = sValor;

                            if (sValor == "S")
                            {
                                sValor = vDatos[7].ToString();
                                if (!Validar.EsNumero(sValor))
                                {
                                    sRespuesta = "Código empleado de referencia no valido.";
                                    return false;
                                }
                                else
                                {
                                    using (UtilCLBD oUtilCL = new UtilCLBD(Motor))
                                    {
                                        bool empleadoExiste = oUtilCL.ValidarEmpleado(decimal.Parse(sValor));
                                        if (empleadoExiste)
                                        {
                                            if (decimal.Parse(sValor) == dCodEmpleado)
                                            {
                                                sRespuesta = "El empleado y empleado de referencia no pueden ser el mismo.";
                                            }
                                            else
                                            {
                                                sEmpleadoRef = sValor;
                                                decimal dNumvinculacionRef = oUtilCL.ObtieneVinculacionActual2(decimal.Parse(sEmpleadoRef));
                                                if (dNumvinculacionRef != -1)
                                                    sEmpleadoRef = dNumvinculacionRef.ToString();
                                                else
                                                    sRespuesta = "El empleado de referencia esta retirado.";
                                            }
                                        }
                                        else
                                        {
                                            sRespuesta = "El empleado de referencia no existe.";
                                        }
                                    }

                                }
                            }
                            else if (sValor == "D")
                            {
                                sValor = vDatos[7].ToString();
                                if (sValor == "")
                                {
                                    sRespuesta = "Código de dependencia no valido.";
                                    return false;
                                }
                                else
                                {
                                    sDependenciaRef = sValor;
                                }
                            }
                            else
                            if (sValor == "N")
                            {
                                if (iCantidad > 7)
                                {
                                    sValor = vDatos[8];
                                    if (sValor != "")
                                    {
                                        if (sValor == "RJ" || sValor == "RI" || sValor == "VN")
                                        {
                                            sConceptoTipo = sValor;
                                        }
                                        else
                                        {
                                            sRespuesta = "El Concepto Tipo no corresponde a Niguno de los Tipos Establecidos ('RI','RJ','VN')";
                                            return false;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                sRespuesta = "Valor de referencia no valido.";
                                return false;
                            }
                            // With at least 9 fields, fields 9 and 10 are read as act date and act
                            // number. A 9-field line (index 8) therefore reads index 9, which does
                            // not exist, and the exception is caught by the import loop.
                            if (iCantidad > 7)
                            {
                                sValor = vDatos[9].ToString();
                                if (string.IsNullOrWhiteSpace(sValor))
                                    dFechaActoAdministrativo = System.DBNull.Value;
                                else
                                {
                                    dFechaActoAdministrativo = ConvertirFecha(sValor, "Acto Administrativo");
                                    if (!string.IsNullOrWhiteSpace(sRespuesta))
                                        return false;
                                }

                                sValor = vDatos[10].ToString();
                                if (string.IsNullOrWhiteSpace(sValor))
                                    dNumActoAdministrativo = DBNull.Value;
                                else if (sValor.Length > 30)
                                    sRespuesta = "Tamaño de NumActoAdministrativo no valido.";
                                else
                                    dNumActoAdministrativo = sValor;
                            }

                            // Payment month and act code are read only when the line has exactly
                            // 14 fields (index 13); with 15 or 16 fields they stay null.
                            if (iCantidad == 13)
                            {
                                iMesPago = vDatos[11];

                                sValor = vDatos[13].ToString();

                                if (string.IsNullOrWhiteSpace(sValor))
                                    dCodigoActoAdmin = DBNull.Value;
                                else if (Validar.EsNumero(sValor))
                                    dCodigoActoAdmin = decimal.Parse(sValor);
                                else
                                {
                                    sRespuesta = "El codigo del acto administrativo debe ser numérico.";
                                    return false;
                                }
                            }
                            // Teachers' lines longer than 15 fields are rejected after parsing.
                            if (iCantidad > 14)
                            {
                                sRespuesta = "El archivo debe contener 15 columnas";
                                return false;
                            }
                        }
                        else
                        {
                            // Non-teaching employees take the concept type from field 8 when the
                            // line has at least 9 fields.
                            if (iCantidad > 7)
                            {
                                sValor = vDatos[8];
                                if (sValor != "")
                                {
                                    if (sValor == "RJ" || sValor == "RI" || sValor == "VN")
                                    {
                                        sConceptoTipo = sValor;
                                    }
                                    else
                                    {
                                        sRespuesta = "El Concepto Tipo no corresponde a Niguno de los Tipos Establecidos ('RI','RJ','VN')";
                                        return false;
                                    }
                                }
                            }
                            // A 10-field line (index 9) is rejected with the "11 columnas"
                            // message; from 11 fields on, fields 9 and 10 are the act date and
                            // number.
                            if (iCantidad > 8)
                            {
                                if (iCantidad > 9)
                                {
                                    sValor = vDatos[9].ToString();
                                    if (string.IsNullOrWhiteSpace(sValor))
                                        dFechaActoAdministrativo = System.DBNull.Value;
                                    else
                                    {
                                        dFechaActoAdministrativo = ConvertirFecha(sValor, "Fecha Acto Administrativo");
                                        if (!string.IsNullOrWhiteSpace(sRespuesta))
                                            return false;
                                    }

                                    sValor = vDatos[10].ToString();
                                    if (string.IsNullOrWhiteSpace(sValor))
                                        dNumActoAdministrativo = DBNull.Value;
                                    else if (sValor.Length > 30)
                                        sRespuesta = "Tamaño de NumActoAdministrativo no valido.";
                                    else
                                        dNumActoAdministrativo = sValor;
                                }
                                else
                                {
                                    sRespuesta = "El archivo debe contener 11 columnas";
                                    return false;
                                }
                            }
                        }
                    }
                    else
                    {
                        sRespuesta = "Empleado no existe o no se encuentra activo";
                        return false;
                    }

                }
            }

            // As in the other parser, any message left by a non-returning check blocks the insert
            // here.
            using (UtilCLBD UTIL = new UtilCLBD(Motor))
            {
                if (sRespuesta == "")
                {

                    using (NovOcasionalPrc oNovOcasional = new NovOcasionalPrc(Motor))
                    {
                        try
                        {
                            DateTime dFechaCorte;
                            // The schedule and the insert follow the same rules as
                            // bProcesarLineaNovOcasional, including the exact-cutoff comparison.
                            oNovOcasional.ValidarCronograma("R", dNumVinculacion, Fecha.ParseFecha(DateTime.Parse(dFechaLiquidacion.ToString()).ToShortDateString()), out dFechaCorte);
                            if (dFechaCorte != DateTime.Parse(dFechaLiquidacion.ToString()))
                            {
                                sRespuesta = "No hay un cronograma vigente para este tipo de novedad. Fecha liquidación invalida. Debe ingresar una fecha igual o mayor a " + dFechaCorte.ToShortDateString();
                                return false;
                            }
                            oNovOcasional.Insertar(dNumVinculacion, sConcepto, sConceptoTipo, dFechaLiquidacion, dFechaOcurrencia,
                                "N", dValor, 6, 0, dCodigoActoAdmin, dFechaActoAdministrativo, dNumActoAdministrativo, dFechaPago,
                                "ND", sParametro, iMesPago, sEmpleadoRef, sTipoReferencia, sDependenciaRef, sValorFechaInicioLicRemunerada, sValorFechaFinLicRemunerada);
                            sRespuesta = "Insercion realizada";
                            return true;
                        }
                        catch (Exception ex)
                        {
                            sRespuesta = ex.Message;
                            return false;
                        }
                    }
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Imports a delimited occasional-novelty file for process codProceso. It reads the file
        /// line by line as ISO-8859-1, sends each non-blank line to the parser chosen by
        /// configuration 6425, and writes one message per line to sArchivo + "Msg.txt". It updates
        /// the process state as it goes and returns
        /// "total&amp;ok&amp;errors&amp;0&amp;messagefile".
        /// </summary>
        public string ImportarNovOcasional(string sArchivo, string sSeparador, long codProceso)
        {
            ProcesoEstadoBD EstadoBD = new ProcesoEstadoBD(Motor);

            // The file is read once just to count lines, so the progress percentage has a
            // denominator; this pass uses File.ReadLines' default encoding, which affects only the
            // count.
            int linesCount = File.ReadLines(sArchivo).Count();

            int lbl = linesCount > 100 ? linesCount <= 500 ? 25 : linesCount <= 2000 ? 50 : linesCount <= 10000 ? 100 : 200 : 10;


            int iLinea = 0;
            int iExitosa = 0;
            int iErrada = 0;
            string sDatos = "";
            string sMensaje = "";
            string sLinea;
            // Read once for the whole file, so every line of one file uses the same layout.
            var ParameterIsLineNovOcasionalPensionado = Motor.LeerConfiguracion(6425, "N") == "S";
            string sNombre = "IMPORTAR_NOVEDAD_OCASIONAL.";
            EstadoBD.ActualizarNombreProceso(codProceso, sNombre);

            // The message file sits next to the input with the suffix appended to the full name:
            // "novedades.txt" gives "novedades.txtMsg.txt". An existing file of that name is
            // overwritten.
            string sMensajes = sArchivo + "Msg.txt";

            // The process is marked "P" with 0% before any line is read; it is marked "T" only
            // after the loop. An exception outside the per-line try (opening the file, for
            // example) leaves it in "P".
            EstadoBD.CambiarEstado(codProceso, "P", "Iniciando proceso", 0m);

            // Lines are decoded as ISO-8859-1 so accented text is read byte for byte; the message
            // file is written with StreamWriter's default UTF-8.
            using (var fs = File.OpenRead(sArchivo))
            using (var reader = new StreamReader(fs, Encoding.GetEncoding("ISO-8859-1")))
            using (StreamWriter writer = new StreamWriter(sMensajes))
            {
                while ((sLinea = reader.ReadLine()) != null)
                {
                    iLinea = iLinea + 1;
                    try
                    {
                        // Clearing sRespuesta before each line is required by the parsers, whose
                        // checks after ConvertirFecha treat any non-empty text as a failure.
                        sRespuesta = "";
                        if (!string.IsNullOrWhiteSpace(sLinea))
                        {
                            bool lineaProcesada;
                            // Both parsers share the same bool and message contract, so the
                            // counting below does not depend on the layout.
                            if (ParameterIsLineNovOcasionalPensionado)
                                lineaProcesada = bProcesarLineaNovOcasionalPensionado(sLinea, sSeparador);
                            else
                                lineaProcesada = bProcesarLineaNovOcasional(sLinea, sSeparador);

                            if (lineaProcesada)
                                iExitosa += 1;
                            else
                                iErrada += 1;
                            // Message example: "Linea 3 --> 1234;C01;... --> | 1234 | C01 | 500 |
                            // Insercion realizada", i.e. the raw line, the prefix, then the result
                            // or reason.
                            sMensaje = "Linea " + iLinea.ToString() + " --> " + sLinea.Replace(Environment.NewLine, "") + " --> " + sMensajeError + sRespuesta;
                        }
                        else
                        {
                            // Blank or whitespace-only lines are counted as errors but are still
                            // numbered, so line numbers in the message file match the input file.
                            sMensaje = "Linea " + iLinea.ToString() + ": no contiene datos";
                            iErrada = iErrada + 1;
                        }
                        writer.WriteLine(sMensaje);
                    }
                    catch (Exception ex)
                    {
                        // Exceptions thrown by a parser (array index, parse or database errors)
                        // count the line as failed and are logged, and the loop continues with the
                        // next line.
                        iErrada = iErrada + 1;
                        writer.WriteLine("Linea " + iLinea.ToString() + ": ERROR -> " + ex.Message);
                    }
                    // Runs after each line, whether it succeeded, failed or threw. An empty file
                    // never enters the loop, so the division below never sees a zero count.
                    if (iLinea % lbl == 0)
                    {
                        decimal PorcentajeRegistrosProcesados = ((decimal)iLinea * 100) / (decimal)linesCount;
                        string Mensaje = "Procesando " + iLinea + " de " + linesCount + "|PROC=" + iLinea + "|OK=" + iExitosa + "|ERR=" + iErrada;
                        EstadoBD.CambiarEstado(codProceso, "P", Mensaje, PorcentajeRegistrosProcesados);
                    }
                }

            }
            // The fourth field is 0 because occasional imports write no undo log; the periodic
            // import puts its process number there.
            sDatos = iLinea.ToString() + "&" + iExitosa.ToString() + "&" + iErrada.ToString() + "&0&" + sMensajes;
            // Stores the input and result file names as XML fragments in the process parameters;
            // the names are concatenated as they are, with no escaping.
            string Parametros = "<Archivo>" + sArchivo + "</Archivo><ArchivoResultado>" + sMensajes + "</ArchivoResultado>";
            EstadoBD.ActualizarParamXML(codProceso, Parametros);
            // Final state "T" with the totals in the same "|PROC=|OK=|ERR=" format as the progress
            // messages.
            EstadoBD.CambiarEstado(codProceso, "T", "Proceso finalizado" + "|PROC=" + iLinea + "|OK=" + iExitosa + "|ERR=" + iErrada, 100m);
            return sDatos;
        }

        /// <summary>
        /// Imports a delimited periodic-novelty file. It follows the same reading, counting,
        /// progress and message flow as ImportarNovOcasional, but first takes a new process number
        /// from the "ImpNovPeriodica" sequence. Every undo command recorded by the line parsers is
        /// keyed by that number, and the number is returned as the fourth field.
        /// </summary>
        public string ImportarNovPeriodica(string sArchivo, string sSeparador, long codProceso)
        {
            ProcesoEstadoBD EstadoBD = new ProcesoEstadoBD(Motor);
            int linesCount = File.ReadLines(sArchivo).Count();

            int lbl = linesCount > 100 ? linesCount <= 500 ? 25 : linesCount <= 2000 ? 50 : linesCount <= 10000 ? 100 : 200 : 10;

            int iLinea = 0;
            int iExitosa = 0;
            int iErrada = 0;
            string sDatos = "";
            string sMensaje = "";
            string sLinea;
            decimal codigo_proceso;
            var ParameterIsLineNovOcasionalPensionado = Motor.LeerConfiguracion(6425, "N") == "S";

            // The sequence number is passed to each line parser as dProceso; EliminarNovPeriodica
            // needs this same value to replay and remove the file's changes.
            codigo_proceso = decimal.Parse(Motor.ValorSecuencia("ImpNovPeriodica").ToString());

            string sNombre = "IMPORTAR_NOVEDAD_PERIODICA. Numero de proceso " + codigo_proceso.ToString();
            EstadoBD.ActualizarNombreProceso(codProceso, sNombre);

            string sMensajes = sArchivo + "Msg.txt";

            EstadoBD.CambiarEstado(codProceso, "P", "Iniciando proceso", 0);

            // Unlike the occasional import, this reader uses StreamReader's default encoding
            // (UTF-8 with BOM detection), so Latin-1 accented characters may decode differently.
            using (FileStream fs = File.OpenRead(sArchivo))
            using (StreamReader reader = new StreamReader(fs))
            using (StreamWriter writer = new StreamWriter(sMensajes))
            {
                while ((sLinea = reader.ReadLine()) != null)
                {
                    iLinea = iLinea + 1;
                    try
                    {
                        sRespuesta = "";

                        if (!string.IsNullOrWhiteSpace(sLinea))
                        {
                            bool lineaProcesada;
                            if (ParameterIsLineNovOcasionalPensionado)
                            {
                                // The line number is passed along so each line's undo entries are
                                // stored under it (and under 99999 minus it).
                                lineaProcesada = bProcesarLineaNovPeriodicaPensionado(sLinea, sSeparador, codigo_proceso, iLinea);
                            }
                            else
                            {
                                lineaProcesada = bProcesarLineaNovPeriodica(sLinea, sSeparador, codigo_proceso, iLinea);
                            }

                            if (lineaProcesada)
                                iExitosa++;
                            else
                                iErrada++;

                            // Here the message omits the raw line: "Linea 7:
                            // ;1234;C01;500;;Insercion realizada." is typical.
                            sMensaje = "Linea " + iLinea.ToString() + ": " + sMensajeError + sRespuesta;
                        }
                        else
                        {
                            sMensaje = "Linea " + iLinea.ToString() + ": no contiene datos";
                            iErrada++;
                        }
                        writer.WriteLine(sMensaje);
                    }
                    catch (Exception ex)
                    {
                        iErrada = iErrada + 1;
                        writer.WriteLine("Linea " + iLinea.ToString() + ": ERROR -> " + ex.Message);
                    }

                    if (iLinea % lbl == 0)
                    {
                        decimal PorcentajeRegistrosProcesados = ((decimal)iLinea * 100) / (decimal)linesCount;
                        string Mensaje = "Procesando " + iLinea + " de " + linesCount + "|PROC=" + iLinea + "|OK=" + iExitosa + "|ERR=" + iErrada;
                        EstadoBD.CambiarEstado(codProceso, "P", Mensaje, PorcentajeRegistrosProcesados);
                    }
                }

            }

            // Format "total&ok&errors&process&messagefile", e.g. "120&115&5&843&datos.txtMsg.txt".
            sDatos = iLinea.ToString() + "&" + iExitosa.ToString() + "&" + iErrada.ToString() + "&" + codigo_proceso.ToString() + "&" + sMensajes;
            string Parametros = "<Archivo>" + sArchivo + "</Archivo><ArchivoResultado>" + sMensajes + "</ArchivoResultado>";
            EstadoBD.ActualizarParamXML(codProceso, Parametros);
            EstadoBD.CambiarEstado(codProceso, "T", "Proceso finalizado" + "|PROC=" + iLinea + "|OK=" + iExitosa + "|ERR=" + iErrada, 100m);
            return sDatos;
        }

        /// <summary>
        /// Imports a fixed-width energy file. It loads the two concept codes from configuration,
        /// builds the columns and key of EmpleadosLista and DatosLista, and sends each line to
        /// bProcesarLineaNovOcasionalArchivo. Messages go to sArchivo + "Msg.txt", and it returns
        /// "total&amp;ok&amp;errors&amp;0&amp;messagefile". No process state is updated here.
        /// </summary>
        public string ImportarNovOcasionalArchivoArchivo(string sArchivo)
        {
            FileStream fs;
            StreamReader reader;
            StreamWriter writer;
            string sLinea, sDatos, sMensaje;
            int iLinea = 0, iErrada = 0, iExitosa = 0;

            // Missing configuration gives empty concept codes, which the line parser then reports
            // as unconfigured for every line.
            ConceptoCons = Motor.LeerConfiguracion(6561, "");
            ConceptoDeuda = Motor.LeerConfiguracion(6562, "");

            // The columns are added to the instance's tables; a second call on the same instance
            // would add them again and DataTable would throw for the duplicate name, so one
            // instance serves one file.
            EmpleadosLista.Columns.Add("CodEmpleado", typeof(decimal));
            EmpleadosLista.PrimaryKey = new DataColumn[] { EmpleadosLista.Columns["CodEmpleado"] };
            DatosLista.Columns.Add("NumVinculacion", typeof(decimal));
            DatosLista.Columns.Add("CodConcepto", typeof(string));
            DatosLista.Columns.Add("ConceptoTipo", typeof(string));
            DatosLista.Columns.Add("ValorKwh", typeof(decimal));
            DatosLista.Columns.Add("FechaLiquidacion", typeof(DateTime));
            DatosLista.Columns.Add("FechaOcurrencia", typeof(DateTime));

            // The streams are closed explicitly at the end rather than by using blocks, so an
            // exception outside the per-line try leaves them open.
            fs = File.OpenRead(sArchivo);
            writer = new StreamWriter(sArchivo + "Msg.txt");
            reader = new StreamReader(fs);
            // Peek returns -1 at end of stream, so the loop reads every line including a last line
            // without a terminator.
            while (reader.Peek() > -1)
            {
                sRespuesta = "";
                iLinea = iLinea + 1;
                sLinea = reader.ReadLine();
                // Only truly empty lines are counted here; a line of spaces goes to the parser and
                // fails its 304-character check.
                if (sLinea != "")
                {


                    bool lineaProcesada;

                    try
                    {
                        // Parser exceptions from malformed numbers or dates are caught per line
                        // and their message becomes the reason, so one bad line does not stop the
                        // file.
                        lineaProcesada = bProcesarLineaNovOcasionalArchivo(sLinea);
                    }
                    catch (Exception ex)
                    {
                        sRespuesta = ex.Message;
                        lineaProcesada = false;
                    }

                    if (lineaProcesada)
                        iExitosa = iExitosa + 1;
                    else
                    {
                        iErrada = iErrada + 1;
                    }
                    // Message example: "Linea 2--> <raw line>:\t-->\t<reason>"; sMensajeError is
                    // always empty for this layout, so only the reason follows.
                    sMensaje = "Linea " + iLinea.ToString() + "--> " + sLinea.Replace(Environment.NewLine, string.Empty) + ":\t-->\t" + sMensajeError + sRespuesta;

                    writer.WriteLine(sMensaje);
                }
                else
                {
                    sMensaje = "Linea " + iLinea.ToString() + ": no contiene datos";
                    writer.WriteLine(sMensaje);
                    iErrada = iErrada + 1;
                }
            }
            // The reader is closed before fs; closing the reader also closes the stream it wraps,
            // and the later fs.Close has no further effect.
            reader.Close();
            writer.Close();
            fs.Close();

            sDatos = iLinea.ToString() + "&" + iExitosa.ToString() + "&" + iErrada.ToString() + "&0&" + sArchivo + "Msg.txt";
            return sDatos;
        }

        public bool bProcesarLineaNovPeriodica(string sLinea,
            string sSeparador, decimal dProceso, decimal dLinea)
        {
            decimal dCodEmpleado;
            string[] vDatos;
            int iCantidad;
            string sConcepto;
            decimal dNumVinculacion;
            DateTime dFechaInicial;
            object dFechaFinal = DBNull.Value;
            string sNumDocumento = "";
            decimal dValor;
            object dValorTotal = DBNull.Value;
            object dValorAcumulado = DBNull.Value;
            object dNumActoAdministrativo = DBNull.Value;
            object dCodigoActoAdmin = DBNull.Value;
            object dFechaActoAdministrativo = DBNull.Value;
            object dFechaPago = DBNull.Value;
            string sObservaciones = "";
            decimal dCodTercero;
            int iCodTipoIdTercero;

            sMensajeError = string.Empty;
            vDatos = sLinea.Split(sSeparador.ToCharArray());
            iCantidad = vDatos.GetUpperBound(0);

            // At least 8 fields (index 7, the value) are required.
            if (iCantidad < 7)
            {
                sRespuesta = "La linea del archivo no tiene los campos requeridos.";
                return false;
            }

            // Prefix example with separator ";", employee 1234 and concept C01: ";1234;C01;". The
            // value and act data are appended later.
            if(vDatos.Length >= 5)
                sMensajeError = sSeparador + vDatos[3].ToString() + sSeparador + vDatos[4].ToString() + sSeparador;

            string sTipoConcepto = string.Empty;
            string sDescuentoLibranzaTipo = string.Empty;
            using (ConceptoBD concepto = new ConceptoBD(Motor))
            {
                string ConsValor;

                ConsValor = vDatos[4].ToString();
                // The concept must be 1 to 10 characters; its type and libranza type are read from
                // the concept table before the line is otherwise parsed.
                if (ConsValor.Length > 10 || ConsValor.Length == 0)
                {
                    sRespuesta = "Tamaño de Concepto no valido.";
                    return false;
                }
                sTipoConcepto = concepto.TipoConcepto(ConsValor);
                sDescuentoLibranzaTipo = concepto.DescuentoLibranzaTipo(ConsValor);
            }

            // Deduction concepts ("D") need a third party: with configuration 6477 it comes from
            // the concept's own setup, otherwise from fields 0 and 1 of the line.
            if (sTipoConcepto == "D")
            {
                sConcepto = vDatos[4].ToString();
                string sValor;
                // Under 6477 the line's NIT and check-digit fields are ignored.
                if (Motor.LeerConfiguracion(6477, "N") == "S")
                {
                    string sConceptoTercero;
                    using(ConceptoBD oConceptoBD = new ConceptoBD(Motor))
                    {
                        sConceptoTercero = oConceptoBD.CargarTerceroConcepto(vDatos[4].ToString());
                        sValor = oConceptoBD.CargarNitTercero(sConceptoTercero);
                    }

                    if (!Validar.EsNumero(sValor))
                    {
                        sRespuesta = "Nit tercero no existe.";
                        return false;
                    }
                    dCodTercero = decimal.Parse(sValor);

                    using (ConceptoBD oConceptoBD = new ConceptoBD(Motor))
                    {
                        sValor = oConceptoBD.CargarDVTercero(sConceptoTercero).ToString() ;
                    }
                    // The check digit must be a single numeric character, e.g. "7"; "10" or an
                    // empty value is rejected.
                    if (sValor.Length > 1 || sValor.Length == 0)
                    {
                        sRespuesta = "Tamaño de DV no valido.";
                        return false;
                    }
                    if (!Validar.EsNumero(sValor))
                    {
                        sRespuesta = "DV no válido.";
                        return false;
                    }
                    iCodTipoIdTercero = int.Parse(sValor);
                }
                else
                {
                    // From the line, the NIT must be 1 to 12 characters and numeric, and field 1 a
                    // single digit.
                    sValor = vDatos[0].ToString();
                    if (sValor.Length > 12 || sValor.Length == 0)
                    {
                        sRespuesta = "Tamaño de NIT no valido.";
                        return false;
                    }
                    if (!Validar.EsNumero(sValor))
                    {
                        sRespuesta = "Nit tercero no válido.";
                        return false;
                    }
                    dCodTercero = decimal.Parse(sValor);

                    sValor = vDatos[1].ToString();
                    if (sValor.Length > 1 || sValor.Length == 0)
                    {
                        sRespuesta = "Tamaño de DV no valido.";
                        return false;
                    }
                    if (!Validar.EsNumero(sValor))
                    {
                        sRespuesta = "DV no válido.";
                        return false;
                    }
                    iCodTipoIdTercero = int.Parse(sValor);
                }
            }

            // The transaction type must be exactly one character; its letter is validated only at
            // the switch further down.
            string sTipoTransaccion = string.Empty;
            sTipoTransaccion = vDatos[2].ToString();
            if (sTipoTransaccion.Length > 1 || sTipoTransaccion.Length == 0)
            {
                sRespuesta = "Tamaño de Tipo no valido.";
                return false;
            }

            using (UtilCLBD empleado = new UtilCLBD(Motor))
            {
                string sValor;
                sValor = vDatos[3].ToString();
                if (!Validar.EsNumero(sValor))
                {
                    sRespuesta = "Código empleado no válido.";
                    return false;
                }

                dCodEmpleado = decimal.Parse(sValor);
                
                sConcepto = vDatos[4].ToString();

                // The start date is required and must follow ConvertirFecha's dd/MM/yyyy
                // positions.
                sValor = vDatos[5].ToString();
                dFechaInicial = ConvertirFecha(sValor, "Fecha Inicial");
                if (sRespuesta != "") return false;
                
                sValor = vDatos[6].ToString();
                // An empty end date or a single space means open-ended (null); any other text must
                // be a valid date.
                if (sValor == "" | sValor == " ")
                    dFechaFinal = System.DBNull.Value;
                else
                {
                    dFechaFinal = ConvertirFecha(sValor, "Fecha Final");
                    // sNumDocumento keeps the raw end-date text; the R branch converts it again to
                    // get the closing date.
                    sNumDocumento = sValor;
                    if (sRespuesta != "") return false;
                }

                sValor = vDatos[7].ToString();
                // For a close (R) the value field is not read and the value is zero; for other
                // types it must be 1 to 24 characters and numeric.
                if (sTipoTransaccion != "R")
                {
                    if (sValor.Length > 24 || sValor.Length == 0)
                    {
                        sRespuesta = "Tamaño de Valor no valido.";
                        return false;
                    }
                    if (!Validar.EsNumero(sValor))
                    {
                        sRespuesta = "Valor de novedad debe ser numérico.";
                        return false;
                    }
                    dValor = decimal.Parse(sValor);
                }
                else
                    dValor = decimal.Zero;

                sMensajeError = sMensajeError + dValor.ToString() + sSeparador;

                // With 9 fields (index 8) the last field is the observation text. When
                // observations are mandatory ("CLObsNovedadPer"), it must be 1 to 500 characters,
                // with a specific message for an empty one on updates. When optional, a non-empty
                // text may not exceed 500 characters.
                if(iCantidad == 8)
                {
                    using (UtilHGBD HGD = new UtilHGBD(Motor))
                    {
                        if (HGD.EsObligatorio("CLObsNovedadPer"))
                        {
                            if (sTipoTransaccion == "A")
                            {
                                if (vDatos[8].ToString() == "")
                                {
                                    sRespuesta = "Observaciones no ingresadas o no ha descrito los ultimos cambios";
                                    return false;
                                }
                                else
                                {
                                    sObservaciones = vDatos[8].ToString();
                                    if (sObservaciones.Length > 500 || sObservaciones.Length == 0)
                                    {
                                        sRespuesta = "Tamaño de Observaciones no valido.";
                                        return false;
                                    }
                                }
                            }
                            else
                            {
                                    sObservaciones = vDatos[8].ToString();
                                    if (sObservaciones.Length > 500 || sObservaciones.Length == 0)
                                    {
                                        sRespuesta = "Tamaño de Observaciones no valido.";
                                        return false;
                                    }
                            }
                        }
                        else if (vDatos[8].ToString() != "")
                            if (vDatos[8].ToString().Length <= 500 && vDatos[8].ToString().Length > 0)
                                sObservaciones = vDatos[8].ToString();
                            else
                            {
                                sRespuesta = "Tamaño de Observaciones no valido.";
                                return false;
                            }
                        else
                            sObservaciones = "";
                    }
                }

                // From 10 fields on, field 8 is Valor Total and field 9 Valor Acumulado (both up
                // to 24 numeric characters); a blank total or a close (R) makes both null.
                if (iCantidad > 8)
                {
                    if (sTipoTransaccion != "R")
                    {
                        sValor = vDatos[8].ToString();
                        if (sValor != "")
                        {
                            if (sValor.Length > 24 || sValor.Length == 0)
                            {
                                sRespuesta = "Tamaño de Valor Total no valido.";
                                return false;
                            }
                            if (!Validar.EsNumero(sValor))
                            {
                                sRespuesta = "Valor Total debe ser numérico";
                                return false;
                            }
                            dValorTotal = decimal.Parse(sValor);
                            if (iCantidad > 8)
                            {
                                sValor = vDatos[9].ToString();
                                // Once a total is given, the accumulated value must be 1 to 24
                                // characters, so an empty one is rejected here by its length.
                                if (sValor.Length > 24 || sValor.Length == 0)
                                {
                                    sRespuesta = "Tamaño de Valor Acumulado no valido.";
                                    return false;
                                }
                                if (sValor != "")
                                {
                                    if (!Validar.EsNumero(sValor))
                                    {
                                        sRespuesta = "Valor Acumulado debe ser numérico.";
                                        return false;
                                    }
                                    dValorAcumulado = decimal.Parse(sValor);
                                }
                            }
                        }
                        else
                        {
                            dValorTotal = DBNull.Value;
                            dValorAcumulado = DBNull.Value;
                        }
                    }
                    else
                    {
                        dValorTotal = DBNull.Value;
                        dValorAcumulado = DBNull.Value;

                    }
                }


                // With configuration 6046 (on by default) only 9, 12, 13 or 14 fields (index 8,
                // 11, 12, 13) are accepted; with it off, other sizes pass and skip the act-data
                // blocks.
                if (Motor.LeerConfiguracion(6046, "S") == "S")
                {
                    switch (iCantidad)
                    {
                        case 13:
                        case 12:
                        case 11:
                        case 8:
                            break;
                        default:
                            sRespuesta = "El Archivo NO cumple con la estructura.";
                            return false;
                    }
                }

                // With 13 or 14 fields, field 10 is the act code, 11 the act date and 12 the act
                // number; observations come from field 13 and exist only in the 14-field form.
                if (iCantidad == 13 || iCantidad == 12)
                {
                    sValor = vDatos[10].ToString();

                    if (string.IsNullOrWhiteSpace(sValor))
                        dCodigoActoAdmin = DBNull.Value;
                    else if (Validar.EsNumero(sValor))
                        dCodigoActoAdmin = decimal.Parse(sValor);
                    else
                    {
                        sRespuesta = "El codigo del acto administrativo debe ser numérico.";
                        return false;
                    }
                    sValor = vDatos[11].ToString();
                    if (string.IsNullOrWhiteSpace(sValor))
                        dFechaActoAdministrativo = System.DBNull.Value;
                    else
                    {
                        dFechaActoAdministrativo = ConvertirFecha(sValor, "Fecha Acto Administrativo");
                        if (!string.IsNullOrWhiteSpace(sRespuesta))
                            return false;
                    }

                    sValor = vDatos[12].ToString();
                    if (string.IsNullOrWhiteSpace(sValor))
                        dNumActoAdministrativo = DBNull.Value;
                    else if (sValor.Length > 30)
                        sRespuesta = "Tamaño de NumActoAdministrativo no valido.";
                    else
                        dNumActoAdministrativo = sValor;

                    // When observations are mandatory and the line has 13 fields, they become
                    // empty without a check; a 14-field update (A) must not leave field 13 empty.
                    using(UtilHGBD HGD = new UtilHGBD(Motor))
                    {
                        if (HGD.EsObligatorio("CLObsNovedadPer"))
                        {
                            if (iCantidad == 13)
                            {
                                sObservaciones = vDatos[13].ToString();
                                if (sTipoTransaccion == "A")
                                {
                                    if (vDatos[13].ToString() == "")
                                    {
                                        sRespuesta = "Observaciones no ingresadas o no ha descrito los ultimos cambios";
                                        return false;
                                    }
                                }
                            }
                            else
                                sObservaciones = "";
                        }
                        else
                        {
                            if (iCantidad == 13)
                            {
                                if (vDatos[13].ToString() != "")
                                {
                                    sObservaciones = vDatos[13].ToString();
                                    if (sObservaciones.Length > 500 || sObservaciones.Length == 0)
                                    {
                                        sRespuesta = "Tamaño de Observaciones no valido.";
                                        return false;
                                    }
                                }
                                else
                                    sObservaciones = "";
                            }
                            else
                                sObservaciones = "";
                        }
                    }
                }
                else
                {
                    // With 12 fields the act code is read from field 8 (already read as Valor
                    // Total above), the act number from field 10, and both the act date and the
                    // observations from field 11.
                    if (iCantidad == 11)
                    {
                        sValor = vDatos[8].ToString();

                        if (string.IsNullOrWhiteSpace(sValor))
                            dCodigoActoAdmin = DBNull.Value;
                        else if (Validar.EsNumero(sValor))
                            dCodigoActoAdmin = decimal.Parse(sValor);
                        else
                        {
                            sRespuesta = "El codigo del acto administrativo debe ser numérico.";
                            return false;
                        }
                        sValor = vDatos[11].ToString();
                        if (string.IsNullOrWhiteSpace(sValor))
                            dFechaActoAdministrativo = System.DBNull.Value;
                        else
                        {
                            dFechaActoAdministrativo = ConvertirFecha(sValor, "Fecha Acto Administrativo");
                            if (!string.IsNullOrWhiteSpace(sRespuesta))
                                return false;
                        }

                        sValor = vDatos[10].ToString();
                        if (string.IsNullOrWhiteSpace(sValor))
                            dNumActoAdministrativo = DBNull.Value;
                        else if (sValor.Length > 30)
                            sRespuesta = "Tamaño de NumActoAdministrativo no valido.";
                        else
                            dNumActoAdministrativo = sValor;
                        using(UtilHGBD oUtilsol = new UtilHGBD(Motor))
                        {
                            if (oUtilsol.EsObligatorio("CLObsNovedadPer"))
                            {
                                if (sTipoTransaccion == "A")
                                {
                                    if (vDatos[11].ToString() == "")
                                    {
                                        sRespuesta = "Observaciones no ingresadas o no ha descrito los ultimos cambios";
                                        return false;
                                    }
                                }
                            }
                        }

                        // In the 12-field form observations may hold at most 255 characters, not
                        // 500 as in the other forms.
                        sObservaciones = vDatos[11].ToString();
                        if (sObservaciones.Length > 255)
                        {
                            
                            sRespuesta = "Tamaño de Observaciones no valido."; 
                            return false;
                            
                        }

                        if(iCantidad > 11)
                        {
                            sRespuesta = "El Archivo NO cumple con la estructura";
                            return false;
                        }
                    }
                }

                // DBNull.Value.ToString() is empty, so only values actually given are appended:
                // code 45 and number "R-12" with no date give ";45;R-12", then the prefix gets a
                // final separator.
                string sAdminLog;
                sAdminLog = "";
                if (dCodigoActoAdmin.ToString() != "")
                    sAdminLog = sAdminLog + sSeparador + dCodigoActoAdmin.ToString() ;
                if(dFechaActoAdministrativo.ToString() != "")
                    sAdminLog = sAdminLog + sSeparador + dFechaActoAdministrativo.ToString();
                if(dNumActoAdministrativo.ToString() != "")
                    sAdminLog = sAdminLog + sSeparador + dNumActoAdministrativo.ToString();
                sMensajeError = sMensajeError + sAdminLog + sSeparador;
                // Employee checks run only after the whole line has been parsed. Their messages
                // include the prefix, and a -1 vinculación reports the employee's current labour
                // situation.
                if (empleado.ValidarEmpleado(dCodEmpleado))
                {
                    if (empleado.ValidarVinculaciones(dCodEmpleado) != 0)
                    {
                        if (empleado.ExisteUnicaVinculacionActiva2(dCodEmpleado))
                        {
                            dNumVinculacion = empleado.ObtieneVinculacionActual2(dCodEmpleado);
                            if (dNumVinculacion == -1)
                            {
                                string sSituacionLaboral = empleado.ObtenerSituacionLaboral(dCodEmpleado);
                                sRespuesta = sMensajeError + "Empleado se encuentra con novedad administrativa (" + sSituacionLaboral + ").";
                                return false;
                            }
                        }
                        else
                        {
                            sRespuesta = sMensajeError + "El Empleado no tiene Vinculacion actual.";
                            return false;
                        }
                    }
                    else
                    {
                        sRespuesta = sMensajeError + "Funcionario no cuenta con vinculacion activa.";
                        return false;
                    }
                }
                else
                {
                    sRespuesta = sMensajeError + "Funcionario no existe en la base de datos.";
                    return false;
                }

                // For deduction concepts the third party is read again from the same source as
                // above and must match the concept's third party; -1 from ObtieneTerceroConcepto
                // means it does not.
                if (sTipoConcepto == "D")
                {
                    if(Motor.LeerConfiguracion(6477, "N") == "S")
                    {
                        string sConceptoTercero;
                        using(ConceptoBD oConceptoBD = new ConceptoBD(Motor))
                        {
                            sConceptoTercero = oConceptoBD.CargarTerceroConcepto(sConcepto);
                            sValor = oConceptoBD.CargarNitTercero(sConceptoTercero);
                            iCodTipoIdTercero = oConceptoBD.CargarDVTercero(sConceptoTercero);
                        }
                    }
                    else
                    {
                        // Fields 0 and 1 were already validated above, so these parses reuse text
                        // known to have passed the size and numeric checks.
                        sValor = vDatos[0].ToString();
                        iCodTipoIdTercero = int.Parse(vDatos[1].ToString());
                    }
                    dCodTercero = decimal.Parse(sValor);

                    if (empleado.ObtieneTerceroConcepto(dCodTercero, iCodTipoIdTercero, sConcepto) == -1)
                    {
                        sRespuesta = sMensajeError + "Datos de Tercero no coinciden con Tercero del concepto.";
                        return false;
                    }
                }


                // A message left by a non-returning check, such as the act-number length, skips
                // this block and ends at the return false below with that message.
                if (sRespuesta == "")
                {
                    using (NovPeriodicaBD oNovPeriodica = new NovPeriodicaBD(Motor))
                    {
                        // Start and end of the employee's current payment frequency, returned as
                        // objects that may be DBNull; the R and A branches compare the start date
                        // with the novelty's start.
                        object dFechaInicioFrecuenciaAux = empleado.FechaInicioFrecuencia(dNumVinculacion);
                        object dFechaFinFrecuenciaAux = empleado.FechaFinFrecuencia(dNumVinculacion);
                        
                        // With configuration 6078, a new deduction (any type other than R or A)
                        // must fit the available quota; updates are checked inside their own
                        // branch.
                        if ((sTipoConcepto == "D" && sTipoTransaccion != "R" && sTipoTransaccion != "A") &&
                            Motor.LeerConfiguracion(6078, "N") == "S")
                        {
                            decimal dCuposUtilizados = oNovPeriodica.ObtenerValorAcumuladoMes(dNumVinculacion, dFechaInicioFrecuenciaAux, dFechaFinFrecuenciaAux);
                            decimal dCuposUtilizadosPostivos = oNovPeriodica.ObtenerValorAcumuladoMesPositivas(dNumVinculacion, dFechaInicioFrecuenciaAux, dFechaFinFrecuenciaAux);
                            DateTime dFechaInicioFrecuencia = (DateTime)dFechaInicioFrecuenciaAux;
                            // The availability window is the month before the frequency start, up
                            // to the day before it: start 01/03/2024 gives 01/02/2024 to
                            // 29/02/2024.
                            decimal dDiponibilidad = empleado.ObtenerDiponibilidadCupo(dNumVinculacion,
                                new DateTime(dFechaInicioFrecuencia.AddMonths(-1).Year, dFechaInicioFrecuencia.AddMonths(-1).Month, 1),
                                dFechaInicioFrecuencia.AddDays(-1));
                            // Worked example: 300 already used plus 150 new is 450; availability
                            // 400 plus 20 of positive entries is 420, so 450 > 420 and the line is
                            // rejected.
                            if (dCuposUtilizados + dValor > dDiponibilidad + dCuposUtilizadosPostivos)
                            {
                                sRespuesta = sMensajeError + "Cupo Excedido.";
                                return false;
                            }
                        }
                        // Without a frequency start there is nothing to compare dates against, so
                        // the line stops here before the switch.
                        if (dFechaInicioFrecuenciaAux == DBNull.Value)
                        {
                            sRespuesta = sMensajeError + "La fecha de inicio de Frecuencia  para este Empleado no existe";
                            return false;
                        }

                        NovPeriodicaDs.NovPeriodica_TCLDataTable nove;
                        NovPeriodicaDs.NovPeriodica_TCLRow nove_0;
                        switch (sTipoTransaccion)
                        {
                            case "R":
                                // Seleccionar fills DataSource with the novelties of this
                                // vinculación and concept that start on dFechaInicial; the count
                                // decides whether the close can target one row.
                                oNovPeriodica.Seleccionar(dNumVinculacion, sConcepto, dFechaInicial);
                                nove = (NovPeriodicaDs.NovPeriodica_TCLDataTable)oNovPeriodica.DataSource;
                                if (nove.Rows.Count > 1)
                                {
                                    sRespuesta = sMensajeError + "Existe mas de una Novedad para la fecha inicial, no se puede hacer el Retiro por archivo plano.";
                                    return false;
                                }
                                if (nove.Rows.Count == 0)
                                {
                                    sRespuesta = sMensajeError + "No existe Novedad para Retiro a la fecha inicial.";
                                    return false;
                                }
                                nove_0 = (NovPeriodicaDs.NovPeriodica_TCLRow)nove.Rows[0];
                                // Only novelties starting before the current frequency can be
                                // closed: with the frequency starting 01/03/2024, a start of
                                // 01/03/2024 or later is rejected.
                                if (dFechaInicial >= (DateTime)dFechaInicioFrecuenciaAux)
                                {
                                    sRespuesta = sMensajeError + "No se puede cerrar la novedad, la fecha inicial se encuentra o es superior a la de la frecuencia de pago";
                                    return false;
                                }
                                // A close needs an end date on or after the start, e.g. start
                                // 01/01/2024 and end 15/02/2024.
                                if (dFechaFinal == null || dFechaFinal == DBNull.Value)
                                {
                                    sRespuesta = sMensajeError + "La fecha final es obligatoria para cerrar la novedad";
                                    return false;
                                }
                                else if((DateTime)dFechaFinal < dFechaInicial)
                                {
                                    sRespuesta = sMensajeError + "No se puede cerrar la novedad, la fecha final es menor a la fecha inical";
                                    return false;
                                }

                                DateTime dFechaDeshaceInicial;
                                dFechaDeshaceInicial = new DateTime();
                                // The closing date is the line's end date converted again from its
                                // raw text; it stays at DateTime's default only if that text was
                                // empty, a case the check above already rejects.
                                if (sNumDocumento != "")
                                {
                                    dFechaDeshaceInicial = ConvertirFecha(sNumDocumento, "Fecha Inicial");
                                }

                                // The existing novelty is identified by its sequence from the
                                // selected row, so only that row is closed.
                                oNovPeriodica.Cerrar(dNumVinculacion, sConcepto, nove_0.SecuenciaNovPeriodica,
                                    dFechaDeshaceInicial, sObservaciones);

                                string sComando;
                                // The undo command writes FechaFin back from nove_0, the row read
                                // before Cerrar, for the same vinculación, concept and sequence;
                                // Motor.Sql formats the date and quotes the concept.
                                sComando = "Update NovPeriodica_TCL set FechaFin=" +
                                    Motor.Sql.Fecha(nove_0, "FechaFin") +
                                    " where NumVinculacion=" + dNumVinculacion.ToString() +
                                    " and CodConcepto=" + Motor.Sql.Cadena(sConcepto) +
                                    " and SecuenciaNovPeriodica=" + nove_0.SecuenciaNovPeriodica.ToString();
                                // Stored under the process number and this line number;
                                // EliminarNovPeriodica executes it when the import is undone.
                                oNovPeriodica.InsDeshacer(dProceso, dLinea, sComando);

                                sRespuesta = sMensajeError + "Cancelacion realizada.";
                                return true;
                            case "A":
                                oNovPeriodica.Seleccionar(dNumVinculacion, sConcepto, dFechaInicial);
                                nove = (NovPeriodicaDs.NovPeriodica_TCLDataTable)oNovPeriodica.DataSource;
                                if (nove.Rows.Count > 1)
                                {
                                    sRespuesta = sMensajeError + "Existe mas de una Novedad para la fecha inicial, no se puede actualizar por archivo plano.";
                                    return false;
                                }
                                if (nove.Rows.Count == 0)
                                {
                                    sRespuesta = sMensajeError + "No existe Novedad para actualizar a la fecha inicial.";
                                    return false;
                                }
                                nove_0 = (NovPeriodicaDs.NovPeriodica_TCLRow)nove.Rows[0];

                                using (UtilHGBD oUtilHG = new UtilHGBD(Motor))
                                {
                                    // When observations are mandatory and the stored novelty has
                                    // some, the new text must differ from them (see
                                    // ValidarObservaciones) so the update explains what changed.
                                    if (oUtilHG.EsObligatorio("CLObsNovedadPer") && !nove_0.IsObsNull())
                                    {
                                        if (!ValidarObservaciones(nove_0.Obs, sObservaciones))
                                        {
                                            sRespuesta = sMensajeError + "Observaciones no ingresadas o no ha descrito los ultimos cambios";
                                            return false;
                                        }

                                    }
                                }

                                if (dFechaInicial >= (DateTime)dFechaInicioFrecuenciaAux)
                                {
                                    sRespuesta = sMensajeError + "No se puede actualizar la novedad, la fecha inicial se encuentra o es superior a la de la frecuencia de pago";
                                    return false;
                                }

                                // Updates are checked against the quota whenever 6078 is on, for
                                // any concept type, using the same formula as for inserts.
                                if (Motor.LeerConfiguracion(6078, "N") == "S")
                                {
                                    decimal dCuposUtilizados = oNovPeriodica.ObtenerValorAcumuladoMes(dNumVinculacion, dFechaInicioFrecuenciaAux, dFechaFinFrecuenciaAux);
                                    decimal dCuposUtilizadosPostivos = oNovPeriodica.ObtenerValorAcumuladoMesPositivas(dNumVinculacion, dFechaInicioFrecuenciaAux, dFechaFinFrecuenciaAux);
                                    DateTime dFechaInicioFrecuencia = (DateTime)dFechaInicioFrecuenciaAux;
                                    decimal dDiponibilidad = empleado.ObtenerDiponibilidadCupo(dNumVinculacion,
                                        new DateTime(dFechaInicioFrecuencia.AddMonths(-1).Year, dFechaInicioFrecuencia.AddMonths(-1).Month, 1),
                                        dFechaInicioFrecuencia.AddDays(-1));
                                    if (dCuposUtilizados + dValor > dDiponibilidad + dCuposUtilizadosPostivos)
                                    {
                                        sRespuesta = sMensajeError + "Cupo Excedido.";
                                        return false;
                                    }
                                }

                                using (NovPeriodicaPrc oNovPeriodicaPrcCrono = new NovPeriodicaPrc(Motor))
                                {
                                    DateTime dFechaCorteCrono;
                                    // The schedule must accept the start date exactly; otherwise
                                    // the message gives the cutoff date.
                                    oNovPeriodicaPrcCrono.ValidarCronograma("R", dNumVinculacion, dFechaInicial, out dFechaCorteCrono);
                                    if (dFechaCorteCrono != dFechaInicial)
                                    {
                                        sRespuesta = sMensajeError + "No hay un cronograma vigente para este tipo de novedad. Fecha inicial invalida. Debe ingresar una fecha igual o mayor a " + dFechaCorteCrono.ToShortDateString();
                                        return false;
                                    }
                                }

                                // An update is stored as close plus insert: the current novelty
                                // ends the day before the frequency start (01/03/2024 gives
                                // 29/02/2024), and the new one begins on that start.
                                oNovPeriodica.Cerrar(dNumVinculacion, sConcepto, nove_0.SecuenciaNovPeriodica,
                                    ((DateTime)dFechaInicioFrecuenciaAux).AddDays(-1), sObservaciones);

                                sComando = "Update NovPeriodica_TCL set FechaFin=" +
                                    Motor.Sql.Fecha(nove_0, "FechaFin") +
                                    " where NumVinculacion=" + dNumVinculacion.ToString() +
                                    " and CodConcepto=" + Motor.Sql.Cadena(sConcepto) +
                                    " and SecuenciaNovPeriodica=" + nove_0.SecuenciaNovPeriodica.ToString();
                                // The close's undo command is recorded before the insert is
                                // attempted, so it stays recorded even if the insert below fails.
                                oNovPeriodica.InsDeshacer(dProceso, dLinea, sComando);
                                try
                                {
                                    decimal dSecuenciaNovPeriodica = 0;
                                    using (NovPeriodicaPrc oNovPeriodicaPrc = new NovPeriodicaPrc(Motor))
                                    {
                                        // Without a payment date on the line, the current moment
                                        // is passed as the payment date.
                                        if(dFechaPago == DBNull.Value)
                                        {
                                            dFechaPago = DateTime.Now;

                                        }
                                        // The replacement novelty starts at the frequency start
                                        // (not the line's start) and carries the new value, end
                                        // date, totals, act data and observations; its generated
                                        // sequence is used for the undo command.
                                        dSecuenciaNovPeriodica = oNovPeriodicaPrc.Insertar(dNumVinculacion, sConcepto, (System.DateTime)dFechaInicioFrecuenciaAux,
                                            dFechaFinal, dValor, 6, dProceso, dValorTotal, dValorAcumulado, "R"
                                            , dCodigoActoAdmin, dFechaActoAdministrativo, dNumActoAdministrativo
                                            , sObservaciones, (DateTime)dFechaPago);
                                    }

                                    sComando = "Delete from NovPeriodica_TCL " +
                                        " where NumVinculacion=" + dNumVinculacion.ToString() +
                                        " and CodConcepto=" + Motor.Sql.Cadena(sConcepto) +
                                        " and SecuenciaNovPeriodica=" + dSecuenciaNovPeriodica.ToString();
                                    oNovPeriodica.InsDeshacer(dProceso, 99999 - dLinea, sComando);

                                    sRespuesta = sMensajeError + "Actualizacion realizada";
                                    return true;
                                }
                                catch (Exception ex)
                                {
                                    // Insert failures keep the prefix in the message; the close
                                    // already done is not reverted here.
                                    sRespuesta = sMensajeError + ex.Message;
                                    return false;
                                }
                            case "I":

                                // Configuration 6425 being "S" lets inserts overlap existing
                                // novelties of the same concept.
                                bool insertarNovPeriograpida =
                         Motor.LeerConfiguracion(6425, "N") == "S";

                                // Without 6425, an insert whose period crosses an existing novelty
                                // for the same vinculación and concept is rejected.
                                if (oNovPeriodica.ExisteNovPeriodicaCruzada(dNumVinculacion, sConcepto, dFechaInicial, dFechaFinal) &&
                                    !insertarNovPeriograpida)
                                {
                                    sRespuesta = sMensajeError + "No se puede insertar la novedad, ya existen novedades que se cruzarian con esta";
                                    return false;
                                }
                                try
                                {
                                    using (NovPeriodicaPrc oNovPeriodicaPrc = new NovPeriodicaPrc(Motor))
                                    {
                                        if (dFechaPago == DBNull.Value)
                                        {
                                            dFechaPago = DateTime.Now;
                                        }
                                        DateTime dFechaCorte;
                                        // The schedule check runs inside the try, so an exception
                                        // from it is reported like an insert failure.
                                        oNovPeriodicaPrc.ValidarCronograma("R", dNumVinculacion, dFechaInicial, out dFechaCorte);
                                        if (dFechaCorte != dFechaInicial)
                                        {
                                            sRespuesta = sMensajeError + "No hay un cronograma vigente para este tipo de novedad. Fecha inicial invalida. Debe ingresar una fecha igual o mayor a " + dFechaCorte.ToShortDateString();
                                            return false;
                                        }
                                        // The sequence returned for the new novelty identifies the
                                        // exact row the undo command must delete.
                                        decimal dSecuenciaNovPeriodica = oNovPeriodicaPrc.Insertar(dNumVinculacion, sConcepto, dFechaInicial,
                                            dFechaFinal, dValor, 6, dProceso, dValorTotal, dValorAcumulado, "R"
                                            , dCodigoActoAdmin, dFechaActoAdministrativo, dNumActoAdministrativo
                                            , sObservaciones, (DateTime)dFechaPago);

                                        string comando = "Delete from NovPeriodica_TCL " +
                                            " where NumVinculacion=" + dNumVinculacion.ToString() +
                                            " and CodConcepto=" + Motor.Sql.Cadena(sConcepto) +
                                            " and SecuenciaNovPeriodica=" + dSecuenciaNovPeriodica.ToString();
                                        // Each insert leaves one delete command under 99999 minus
                                        // the line number, so undoing the process removes exactly
                                        // the rows this file added.
                                        oNovPeriodica.InsDeshacer(dProceso, 99999 - dLinea, comando);
                                        sRespuesta = sMensajeError + "Insercion realizada.";
                                        return true;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // This catch reports the bare exception message, without the
                                    // log prefix used by the update branch.
                                    sRespuesta = ex.Message;
                                    return false;
                                }
                            default:
                                sRespuesta = sMensajeError + "El tipo de Novedad debe ser (R)etiro, (A)ctualización o (I)nserción.";
                                return false;

                        }

                    }
                }
                // Reached only when sRespuesta already held a message before the switch.
                return false;
            }
        }

        /// <summary>
        /// Periodic-novelty parser for the layout keyed by document. Fields: 0 document type, 1
        /// document number, 2 NIT, 3 check digit, 4 transaction type, 5 concept, 6 start date, 7
        /// end date, 8 value, then the optional fields one index later than in
        /// bProcesarLineaNovPeriodica. The switch and undo logging are the same as there. The third
        /// party always comes from the line, never from the concept configuration.
        /// </summary>
        public bool bProcesarLineaNovPeriodicaPensionado(string sLinea,
                   string sSeparador, decimal dProceso, decimal dLinea)
        {
            decimal dCodEmpleado;
            string[] vDatos;
            int iCantidad;
            string sConcepto;
            decimal dNumVinculacion;
            DateTime dFechaInicial;
            object dFechaFinal = DBNull.Value;
            string sNumDocumento = "";
            decimal dValor;
            object dValorTotal = DBNull.Value;
            object dValorAcumulado = DBNull.Value;
            object dNumActoAdministrativo = DBNull.Value;
            object dCodigoActoAdmin = DBNull.Value;
            object dFechaActoAdministrativo = DBNull.Value;
            object dFechaPago = DBNull.Value;
            string sObservaciones = "";
            decimal dCodTercero;
            int iCodTipoIdTercero;

            sMensajeError = string.Empty;
            vDatos = sLinea.Split(sSeparador.ToCharArray());
            iCantidad = vDatos.GetUpperBound(0);

            // At least 9 fields (index 8, the value) are required.
            if (iCantidad < 8)
            {
                sRespuesta = "La linea del archivo no tiene los campos requeridos.";
                return false;
            }

            // The prefix here shows field 1 (document number) and field 2 (NIT), e.g.
            // ";80123456;900123456;".
            if (vDatos.Length >= 6)
                sMensajeError = sSeparador + vDatos[1].ToString() + sSeparador + vDatos[2].ToString() + sSeparador;

            string sTipoConcepto = string.Empty;
            string sDescuentoLibranzaTipo = string.Empty;
            using (ConceptoBD concepto = new ConceptoBD(Motor))
            {
                string ConsValor;

                // The concept is field 5 and gets the same 1-to-10-character check and type lookup
                // as in the other layout.
                ConsValor = vDatos[5].ToString();
                if (ConsValor.Length > 10 || ConsValor.Length == 0)
                {
                    sRespuesta = "Tamaño de Concepto no valido.";
                    return false;
                }
                sTipoConcepto = concepto.TipoConcepto(ConsValor);
                sDescuentoLibranzaTipo = concepto.DescuentoLibranzaTipo(ConsValor);
            }

            string codTipoDocEmpleado;
            codTipoDocEmpleado = vDatos[0].ToString();
            if (!Validar.EsNumero(codTipoDocEmpleado))
            {
                sRespuesta = "Código tipo documento del empleado no válido.";
                return false;
            }
            decimal dCodTipoDocumento = decimal.Parse(codTipoDocEmpleado);

            string numDocEmpleado;
            numDocEmpleado = vDatos[1].ToString();
            if (!Validar.EsNumero(numDocEmpleado))
            {
                sRespuesta = "Numero documento del empleado no válido.";
                return false;
            }
            decimal dNumeroTipoDocumento = decimal.Parse(numDocEmpleado);

            // The employee is resolved from type and document with the same three checks as
            // bProcesarLineaNovOcasionalPensionado: known type, a single match and a non-empty
            // code.
            using (ClasesGeneralesBD ExisteBD = new ClasesGeneralesBD(Motor))
            {
                if (string.IsNullOrWhiteSpace(ExisteBD.ValidarTipoDocumento(dCodTipoDocumento)))
                {
                    sRespuesta = "Tipo de documento no valido";
                    return false;
                }

                if (ExisteBD.ValidarDoblesEmpleados(dCodTipoDocumento, dNumeroTipoDocumento.ToString(), false))
                {
                    sRespuesta = "El tipo de documento y numero de documento coincide con mas de un usuario";
                    return false;
                }

                string ExisteEmpleado = ExisteBD.ValidarEmpleadoPorNumeroDocumento(dCodTipoDocumento, dNumeroTipoDocumento.ToString());
                if (string.IsNullOrWhiteSpace(ExisteEmpleado))
                {
                    sRespuesta = "No coincide ningún usuario con el tipo de documento y numero de documento importado";
                    return false;
                }
                else
                {
                    dCodEmpleado = decimal.Parse(ExisteEmpleado);
                }
            }

            // For deduction concepts, field 2 must be a 1-to-12-digit NIT and field 3 a single
            // check digit; configuration 6477 is not consulted in this layout.
            if (sTipoConcepto == "D")
            {
                sConcepto = vDatos[5].ToString();
                string sValor;
                sValor = vDatos[2].ToString();
                if (sValor.Length > 12 || sValor.Length == 0)
                {
                    sRespuesta = "Tamaño de NIT no valido.";
                    return false;
                }
                if (!Validar.EsNumero(sValor))
                {
                    sRespuesta = "Nit tercero no válido.";
                    return false;
                }
                dCodTercero = decimal.Parse(sValor);

                sValor = vDatos[3].ToString();
                if (sValor.Length > 1 || sValor.Length == 0)
                {
                    sRespuesta = "Tamaño de DV no valido.";
                    return false;
                }
                if (!Validar.EsNumero(sValor))
                {
                    sRespuesta = "DV no válido.";
                    return false;
                }
                iCodTipoIdTercero = int.Parse(sValor);
            }

            string sTipoTransaccion = string.Empty;
            // Field 4 holds the one-character transaction type.
            sTipoTransaccion = vDatos[4].ToString();
            if (sTipoTransaccion.Length > 1 || sTipoTransaccion.Length == 0)
            {
                sRespuesta = "Tamaño de Tipo no valido.";
                return false;
            }

            using (UtilCLBD empleado = new UtilCLBD(Motor))
            {
                string sValor;

                // Dates and value follow the same rules as the other layout, at indexes 6, 7 and
                // 8.
                sConcepto = vDatos[5].ToString();

                sValor = vDatos[6].ToString();
                dFechaInicial = ConvertirFecha(sValor, "Fecha Inicial");
                if (sRespuesta != "") return false;

                sValor = vDatos[7].ToString();
                if (sValor == "" | sValor == " ")
                    dFechaFinal = System.DBNull.Value;
                else
                {
                    dFechaFinal = ConvertirFecha(sValor, "Fecha Final");
                    sNumDocumento = sValor;
                    if (sRespuesta != "") return false;
                }

                sValor = vDatos[8].ToString();
                if (sTipoTransaccion != "R")
                {
                    if (sValor.Length > 24 || sValor.Length == 0)
                    {
                        sRespuesta = "Tamaño de Valor no valido.";
                        return false;
                    }
                    if (!Validar.EsNumero(sValor))
                    {
                        sRespuesta = "Valor de novedad debe ser numérico.";
                        return false;
                    }
                    dValor = decimal.Parse(sValor);
                }
                else
                    dValor = decimal.Zero;

                sMensajeError = sMensajeError + dValor.ToString() + sSeparador;

                // With 10 fields (index 9) the last field is the observation text, under the same
                // mandatory and 500-character rules.
                if (iCantidad == 9)
                {
                    using (UtilHGBD HGD = new UtilHGBD(Motor))
                    {
                        if (HGD.EsObligatorio("CLObsNovedadPer"))
                        {
                            if (sTipoTransaccion == "A")
                            {
                                if (vDatos[9].ToString() == "")
                                {
                                    sRespuesta = "Observaciones no ingresadas o no ha descrito los ultimos cambios";
                                    return false;
                                }
                                else
                                {
                                    sObservaciones = vDatos[9].ToString();
                                    if (sObservaciones.Length > 500 || sObservaciones.Length == 0)
                                    {
                                        sRespuesta = "Tamaño de Observaciones no valido.";
                                        return false;
                                    }
                                }
                            }
                            else
                            {
                                sObservaciones = vDatos[9].ToString();
                                if (sObservaciones.Length > 500 || sObservaciones.Length == 0)
                                {
                                    sRespuesta = "Tamaño de Observaciones no valido.";
                                    return false;
                                }
                            }
                        }
                        else if (vDatos[9].ToString() != "")
                            if (vDatos[9].ToString().Length <= 500 && vDatos[9].ToString().Length > 0)
                                sObservaciones = vDatos[9].ToString();
                            else
                            {
                                sRespuesta = "Tamaño de Observaciones no valido.";
                                return false;
                            }
                        else
                            sObservaciones = "";
                    }
                }

                // From 11 fields on, field 9 is Valor Total and field 10 Valor Acumulado; a close
                // (R) or a blank total makes both null.
                if (iCantidad > 9)
                {
                    if (sTipoTransaccion != "R")
                    {
                        sValor = vDatos[9].ToString();
                        if (sValor != "")
                        {
                            if (sValor.Length > 24 || sValor.Length == 0)
                            {
                                sRespuesta = "Tamaño de Valor Total no valido.";
                                return false;
                            }
                            if (!Validar.EsNumero(sValor))
                            {
                                sRespuesta = "Valor Total debe ser numérico";
                                return false;
                            }
                            dValorTotal = decimal.Parse(sValor);
                            if (iCantidad > 9)
                            {
                                sValor = vDatos[10].ToString();
                                if (sValor.Length > 24 || sValor.Length == 0)
                                {
                                    sRespuesta = "Tamaño de Valor Acumulado no valido.";
                                    return false;
                                }
                                if (sValor != "")
                                {
                                    if (!Validar.EsNumero(sValor))
                                    {
                                        sRespuesta = "Valor Acumulado debe ser numérico.";
                                        return false;
                                    }
                                    dValorAcumulado = decimal.Parse(sValor);
                                }
                            }
                        }
                        else
                        {
                            dValorTotal = DBNull.Value;
                            dValorAcumulado = DBNull.Value;
                        }
                    }
                    else
                    {
                        dValorTotal = DBNull.Value;
                        dValorAcumulado = DBNull.Value;

                    }
                }


                // With 6046 on, only 10, 13, 14 or 15 fields (index 9, 12, 13, 14) are accepted.
                if (Motor.LeerConfiguracion(6046, "S") == "S")
                {
                    switch (iCantidad)
                    {
                        case 14:
                        case 13:
                        case 12:
                        case 9:
                            break;
                        default:
                            sRespuesta = "El Archivo NO cumple con la estructura.";
                            return false;
                    }
                }

                // With 14 or 15 fields, the act code is field 11, the date field 12 and the number
                // field 13; observations are field 14, present only in the 15-field form.
                if (iCantidad == 14 || iCantidad == 13)
                {
                    sValor = vDatos[11].ToString();

                    if (string.IsNullOrWhiteSpace(sValor))
                        dCodigoActoAdmin = DBNull.Value;
                    else if (Validar.EsNumero(sValor))
                        dCodigoActoAdmin = decimal.Parse(sValor);
                    else
                    {
                        sRespuesta = "El codigo del acto administrativo debe ser numérico.";
                        return false;
                    }
                    sValor = vDatos[12].ToString();
                    if (string.IsNullOrWhiteSpace(sValor))
                        dFechaActoAdministrativo = System.DBNull.Value;
                    else
                    {
                        dFechaActoAdministrativo = ConvertirFecha(sValor, "Fecha Acto Administrativo");
                        if (!string.IsNullOrWhiteSpace(sRespuesta))
                            return false;
                    }

                    sValor = vDatos[13].ToString();
                    if (string.IsNullOrWhiteSpace(sValor))
                        dNumActoAdministrativo = DBNull.Value;
                    else if (sValor.Length > 30)
                        sRespuesta = "Tamaño de NumActoAdministrativo no valido.";
                    else
                        dNumActoAdministrativo = sValor;

                    using (UtilHGBD HGD = new UtilHGBD(Motor))
                    {
                        if (HGD.EsObligatorio("CLObsNovedadPer"))
                        {
                            if (iCantidad == 14)
                            {
                                sObservaciones = vDatos[14].ToString();
                                if (sTipoTransaccion == "A")
                                {
                                    if (vDatos[14].ToString() == "")
                                    {
                                        sRespuesta = "Observaciones no ingresadas o no ha descrito los ultimos cambios";
                                        return false;
                                    }
                                }
                            }
                            else
                                sObservaciones = "";
                        }
                        else
                        {
                            if (iCantidad == 14)
                            {
                                if (vDatos[14].ToString() != "")
                                {
                                    sObservaciones = vDatos[14].ToString();
                                    if (sObservaciones.Length > 500 || sObservaciones.Length == 0)
                                    {
                                        sRespuesta = "Tamaño de Observaciones no valido.";
                                        return false;
                                    }
                                }
                                else
                                    sObservaciones = "";
                            }
                            else
                                sObservaciones = "";
                        }
                    }
                }
                else
                {
                    // With 13 fields the act code is read from field 9, the number from field 11,
                    // and both the date and observations from field 12; observations are limited
                    // to 255 characters.
                    if (iCantidad == 12)
                    {
                        sValor = vDatos[9].ToString();

                        if (string.IsNullOrWhiteSpace(sValor))
                            dCodigoActoAdmin = DBNull.Value;
                        else if (Validar.EsNumero(sValor))
                            dCodigoActoAdmin = decimal.Parse(sValor);
                        else
                        {
                            sRespuesta = "El codigo del acto administrativo debe ser numérico.";
                            return false;
                        }
                        sValor = vDatos[12].ToString();
                        if (string.IsNullOrWhiteSpace(sValor))
                            dFechaActoAdministrativo = System.DBNull.Value;
                        else
                        {
                            dFechaActoAdministrativo = ConvertirFecha(sValor, "Fecha Acto Administrativo");
                            if (!string.IsNullOrWhiteSpace(sRespuesta))
                                return false;
                        }

                        sValor = vDatos[11].ToString();
                        if (string.IsNullOrWhiteSpace(sValor))
                            dNumActoAdministrativo = DBNull.Value;
                        else if (sValor.Length > 30)
                            sRespuesta = "Tamaño de NumActoAdministrativo no valido.";
                        else
                            dNumActoAdministrativo = sValor;
                        using (UtilHGBD oUtilsol = new UtilHGBD(Motor))
                        {
                            if (oUtilsol.EsObligatorio("CLObsNovedadPer"))
                            {
                                if (sTipoTransaccion == "A")
                                {
                                    if (vDatos[12].ToString() == "")
                                    {
                                        sRespuesta = "Observaciones no ingresadas o no ha descrito los ultimos cambios";
                                        return false;
                                    }
                                }
                            }
                        }

                        sObservaciones = vDatos[12].ToString();
                        if (sObservaciones.Length > 255)
                        {

                            sRespuesta = "Tamaño de Observaciones no valido.";
                            return false;

                        }

                        if (iCantidad > 12)
                        {
                            sRespuesta = "El Archivo NO cumple con la estructura";
                            return false;
                        }
                    }
                }

                // DBNull values add nothing here, so the prefix lists only the act data actually
                // present.
                string sAdminLog;
                sAdminLog = "";
                if (dCodigoActoAdmin.ToString() != "")
                    sAdminLog = sAdminLog + sSeparador + dCodigoActoAdmin.ToString();
                if (dFechaActoAdministrativo.ToString() != "")
                    sAdminLog = sAdminLog + sSeparador + dFechaActoAdministrativo.ToString();
                if (dNumActoAdministrativo.ToString() != "")
                    sAdminLog = sAdminLog + sSeparador + dNumActoAdministrativo.ToString();
                sMensajeError = sMensajeError + sAdminLog + sSeparador;
                if (empleado.ValidarEmpleado(dCodEmpleado))
                {
                    if (empleado.ValidarVinculaciones(dCodEmpleado) != 0)
                    {
                        if (empleado.ExisteUnicaVinculacionActiva2(dCodEmpleado))
                        {
                            dNumVinculacion = empleado.ObtieneVinculacionActual2(dCodEmpleado);
                            if (dNumVinculacion == -1)
                            {
                                string sSituacionLaboral = empleado.ObtenerSituacionLaboral(dCodEmpleado);
                                sRespuesta = sMensajeError + "Empleado se encuentra con novedad administrativa (" + sSituacionLaboral + ").";
                                return false;
                            }
                        }
                        else
                        {
                            sRespuesta = sMensajeError + "El Empleado no tiene Vinculacion actual.";
                            return false;
                        }
                    }
                    else
                    {
                        sRespuesta = sMensajeError + "Funcionario no cuenta con vinculacion activa.";
                        return false;
                    }
                }
                else
                {
                    sRespuesta = sMensajeError + "Funcionario no existe en la base de datos.";
                    return false;
                }

                // The check compares the line's NIT and check digit with the concept's configured
                // third party; -1 means they do not match.
                if (sTipoConcepto == "D")
                {
                    sValor = vDatos[2].ToString();
                    dCodTercero = decimal.Parse(sValor);
                    iCodTipoIdTercero = int.Parse(vDatos[3].ToString());

                    if (empleado.ObtieneTerceroConcepto(dCodTercero, iCodTipoIdTercero, sConcepto) == -1)
                    {
                        sRespuesta = sMensajeError + "Datos de Tercero no coinciden con Tercero del concepto.";
                        return false;
                    }
                }


                if (sRespuesta == "")
                {
                    using (NovPeriodicaBD oNovPeriodica = new NovPeriodicaBD(Motor))
                    {
                        object dFechaInicioFrecuenciaAux = empleado.FechaInicioFrecuencia(dNumVinculacion);
                        object dFechaFinFrecuenciaAux = empleado.FechaFinFrecuencia(dNumVinculacion);

                        if ((sTipoConcepto == "D" && sTipoTransaccion != "R" && sTipoTransaccion != "A") &&
                            Motor.LeerConfiguracion(6078, "N") == "S")
                        {
                            decimal dCuposUtilizados = oNovPeriodica.ObtenerValorAcumuladoMes(dNumVinculacion, dFechaInicioFrecuenciaAux, dFechaFinFrecuenciaAux);
                            decimal dCuposUtilizadosPostivos = oNovPeriodica.ObtenerValorAcumuladoMesPositivas(dNumVinculacion, dFechaInicioFrecuenciaAux, dFechaFinFrecuenciaAux);
                            DateTime dFechaInicioFrecuencia = (DateTime)dFechaInicioFrecuenciaAux;
                            decimal dDiponibilidad = empleado.ObtenerDiponibilidadCupo(dNumVinculacion,
                                new DateTime(dFechaInicioFrecuencia.AddMonths(-1).Year, dFechaInicioFrecuencia.AddMonths(-1).Month, 1),
                                dFechaInicioFrecuencia.AddDays(-1));
                            if (dCuposUtilizados + dValor > dDiponibilidad + dCuposUtilizadosPostivos)
                            {
                                sRespuesta = sMensajeError + "Cupo Excedido.";
                                return false;
                            }
                        }
                        if (dFechaInicioFrecuenciaAux == DBNull.Value)
                        {
                            sRespuesta = sMensajeError + "La fecha de inicio de Frecuencia  para este Empleado no existe";
                            return false;
                        }

                        NovPeriodicaDs.NovPeriodica_TCLDataTable nove;
                        NovPeriodicaDs.NovPeriodica_TCLRow nove_0;
                        switch (sTipoTransaccion)
                        {
                            case "R":
                                oNovPeriodica.Seleccionar(dNumVinculacion, sConcepto, dFechaInicial);
                                nove = (NovPeriodicaDs.NovPeriodica_TCLDataTable)oNovPeriodica.DataSource;
                                if (nove.Rows.Count > 1)
                                {
                                    sRespuesta = sMensajeError + "Existe mas de una Novedad para la fecha inicial, no se puede hacer el Retiro por archivo plano.";
                                    return false;
                                }
                                if (nove.Rows.Count == 0)
                                {
                                    sRespuesta = sMensajeError + "No existe Novedad para Retiro a la fecha inicial.";
                                    return false;
                                }
                                nove_0 = (NovPeriodicaDs.NovPeriodica_TCLRow)nove.Rows[0];
                                if (dFechaInicial >= (DateTime)dFechaInicioFrecuenciaAux)
                                {
                                    sRespuesta = sMensajeError + "No se puede cerrar la novedad, la fecha inicial se encuentra o es superior a la de la frecuencia de pago";
                                    return false;
                                }
                                if (dFechaFinal == null || dFechaFinal == DBNull.Value)
                                {
                                    sRespuesta = sMensajeError + "La fecha final es obligatoria para cerrar la novedad";
                                    return false;
                                }
                                else if ((DateTime)dFechaFinal < dFechaInicial)
                                {
                                    sRespuesta = sMensajeError + "No se puede cerrar la novedad, la fecha final es menor a la fecha inical";
                                    return false;
                                }

                                DateTime dFechaDeshaceInicial;
                                dFechaDeshaceInicial = new DateTime();
                                if (sNumDocumento != "")
                                {
                                    dFechaDeshaceInicial = ConvertirFecha(sNumDocumento, "Fecha Inicial");
                                }

                                oNovPeriodica.Cerrar(dNumVinculacion, sConcepto, nove_0.SecuenciaNovPeriodica,
                                    dFechaDeshaceInicial, sObservaciones);

                                string sComando;
                                sComando = "Update NovPeriodica_TCL set FechaFin=" +
                                    Motor.Sql.Fecha(nove_0, "FechaFin") +
                                    " where NumVinculacion=" + dNumVinculacion.ToString() +
                                    " and CodConcepto=" + Motor.Sql.Cadena(sConcepto) +
                                    " and SecuenciaNovPeriodica=" + nove_0.SecuenciaNovPeriodica.ToString();
                                oNovPeriodica.InsDeshacer(dProceso, dLinea, sComando);

                                sRespuesta = sMensajeError + "Cancelacion realizada.";
                                return true;
                            case "A":
                                oNovPeriodica.Seleccionar(dNumVinculacion, sConcepto, dFechaInicial);
                                nove = (NovPeriodicaDs.NovPeriodica_TCLDataTable)oNovPeriodica.DataSource;
                                if (nove.Rows.Count > 1)
                                {
                                    sRespuesta = sMensajeError + "Existe mas de una Novedad para la fecha inicial, no se puede actualizar por archivo plano.";
                                    return false;
                                }
                                if (nove.Rows.Count == 0)
                                {
                                    sRespuesta = sMensajeError + "No existe Novedad para actualizar a la fecha inicial.";
                                    return false;
                                }
                                nove_0 = (NovPeriodicaDs.NovPeriodica_TCLRow)nove.Rows[0];

                                using (UtilHGBD oUtilHG = new UtilHGBD(Motor))
                                {
                                    if (oUtilHG.EsObligatorio("CLObsNovedadPer") && !nove_0.IsObsNull())
                                    {
                                        if (!ValidarObservaciones(nove_0.Obs, sObservaciones))
                                        {
                                            sRespuesta = sMensajeError + "Observaciones no ingresadas o no ha descrito los ultimos cambios";
                                            return false;
                                        }

                                    }
                                }

                                if (dFechaInicial >= (DateTime)dFechaInicioFrecuenciaAux)
                                {
                                    sRespuesta = sMensajeError + "No se puede actualizar la novedad, la fecha inicial se encuentra o es superior a la de la frecuencia de pago";
                                    return false;
                                }

                                if (Motor.LeerConfiguracion(6078, "N") == "S")
                                {
                                    decimal dCuposUtilizados = oNovPeriodica.ObtenerValorAcumuladoMes(dNumVinculacion, dFechaInicioFrecuenciaAux, dFechaFinFrecuenciaAux);
                                    decimal dCuposUtilizadosPostivos = oNovPeriodica.ObtenerValorAcumuladoMesPositivas(dNumVinculacion, dFechaInicioFrecuenciaAux, dFechaFinFrecuenciaAux);
                                    DateTime dFechaInicioFrecuencia = (DateTime)dFechaInicioFrecuenciaAux;
                                    decimal dDiponibilidad = empleado.ObtenerDiponibilidadCupo(dNumVinculacion,
                                        new DateTime(dFechaInicioFrecuencia.AddMonths(-1).Year, dFechaInicioFrecuencia.AddMonths(-1).Month, 1),
                                        dFechaInicioFrecuencia.AddDays(-1));
                                    if (dCuposUtilizados + dValor > dDiponibilidad + dCuposUtilizadosPostivos)
                                    {
                                        sRespuesta = sMensajeError + "Cupo Excedido.";
                                        return false;
                                    }
                                }

                                using (NovPeriodicaPrc oNovPeriodicaPrcCrono = new NovPeriodicaPrc(Motor))
                                {
                                    DateTime dFechaCorteCrono;
                                    oNovPeriodicaPrcCrono.ValidarCronograma("R", dNumVinculacion, dFechaInicial, out dFechaCorteCrono);
                                    if (dFechaCorteCrono != dFechaInicial)
                                    {
                                        sRespuesta = sMensajeError + "No hay un cronograma vigente para este tipo de novedad. Fecha inicial invalida. Debe ingresar una fecha igual o mayor a " + dFechaCorteCrono.ToShortDateString();
                                        return false;
                                    }
                                }

                                oNovPeriodica.Cerrar(dNumVinculacion, sConcepto, nove_0.SecuenciaNovPeriodica,
                                    ((DateTime)dFechaInicioFrecuenciaAux).AddDays(-1), sObservaciones);

                                sComando = "Update NovPeriodica_TCL set FechaFin=" +
                                    Motor.Sql.Fecha(nove_0, "FechaFin") +
                                    " where NumVinculacion=" + dNumVinculacion.ToString() +
                                    " and CodConcepto=" + Motor.Sql.Cadena(sConcepto) +
                                    " and SecuenciaNovPeriodica=" + nove_0.SecuenciaNovPeriodica.ToString();
                                oNovPeriodica.InsDeshacer(dProceso, dLinea, sComando);
                                try
                                {
                                    decimal dSecuenciaNovPeriodica = 0;
                                    using (NovPeriodicaPrc oNovPeriodicaPrc = new NovPeriodicaPrc(Motor))
                                    {
                                        if (dFechaPago == DBNull.Value)
                                        {
                                            dFechaPago = DateTime.Now;

                                        }
                                        dSecuenciaNovPeriodica = oNovPeriodicaPrc.Insertar(dNumVinculacion, sConcepto, (System.DateTime)dFechaInicioFrecuenciaAux,
                                            dFechaFinal, dValor, 6, dProceso, dValorTotal, dValorAcumulado, "R"
                                            , dCodigoActoAdmin, dFechaActoAdministrativo, dNumActoAdministrativo
                                            , sObservaciones, (DateTime)dFechaPago);
                                    }

                                    sComando = "Delete from NovPeriodica_TCL " +
                                        " where NumVinculacion=" + dNumVinculacion.ToString() +
                                        " and CodConcepto=" + Motor.Sql.Cadena(sConcepto) +
                                        " and SecuenciaNovPeriodica=" + dSecuenciaNovPeriodica.ToString();
                                    oNovPeriodica.InsDeshacer(dProceso, 99999 - dLinea, sComando);

                                    sRespuesta = sMensajeError + "Actualizacion realizada";
                                    return true;
                                }
                                catch (Exception ex)
                                {
                                    sRespuesta = sMensajeError + ex.Message;
                                    return false;
                                }
                            case "I":

                                bool insertarNovPeriograpida =
                         Motor.LeerConfiguracion(6425, "N") == "S";

                                if (oNovPeriodica.ExisteNovPeriodicaCruzada(dNumVinculacion, sConcepto, dFechaInicial, dFechaFinal) &&
                                    !insertarNovPeriograpida)
                                {
                                    sRespuesta = sMensajeError + "No se puede insertar la novedad, ya existen novedades que se cruzarian con esta";
                                    return false;
                                }
                                try
                                {
                                    using (NovPeriodicaPrc oNovPeriodicaPrc = new NovPeriodicaPrc(Motor))
                                    {
                                        if (dFechaPago == DBNull.Value)
                                        {
                                            dFechaPago = DateTime.Now;
                                        }
                                        DateTime dFechaCorte;
                                        oNovPeriodicaPrc.ValidarCronograma("R", dNumVinculacion, dFechaInicial, out dFechaCorte);
                                        if (dFechaCorte != dFechaInicial)
                                        {
                                            sRespuesta = sMensajeError + "No hay un cronograma vigente para este tipo de novedad. Fecha inicial invalida. Debe ingresar una fecha igual o mayor a " + dFechaCorte.ToShortDateString();
                                            return false;
                                        }
                                        decimal dSecuenciaNovPeriodica = oNovPeriodicaPrc.Insertar(dNumVinculacion, sConcepto, dFechaInicial,
                                            dFechaFinal, dValor, 6, dProceso, dValorTotal, dValorAcumulado, "R"
                                            , dCodigoActoAdmin, dFechaActoAdministrativo, dNumActoAdministrativo
                                            , sObservaciones, (DateTime)dFechaPago);

                                        string comando = "Delete from NovPeriodica_TCL " +
                                            " where NumVinculacion=" + dNumVinculacion.ToString() +
                                            " and CodConcepto=" + Motor.Sql.Cadena(sConcepto) +
                                            " and SecuenciaNovPeriodica=" + dSecuenciaNovPeriodica.ToString();
                                        oNovPeriodica.InsDeshacer(dProceso, 99999 - dLinea, comando);
                                        sRespuesta = sMensajeError + "Insercion realizada.";
                                        return true;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    sRespuesta = ex.Message;
                                    return false;
                                }
                            default:
                                sRespuesta = sMensajeError + "El tipo de Novedad debe ser (R)etiro, (A)ctualización o (I)nserción.";
                                return false;

                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Undoes a periodic import: it runs every stored undo command of process dProceso, then
        /// removes the process's imported novelties and its undo records. It returns a success
        /// text, or the exception's full text (ToString, including the stack trace) after reporting
        /// it through UtilHG.EventoCatch.
        /// </summary>
        public string EliminarNovPeriodica(decimal dProceso)
        {
            string sComando = "";
            try
            {
                using (NovPeriodicaBD NP = new NovPeriodicaBD(Motor))
                {
                    // CargarDeshacer fills DataSourceDeshacer with the stored commands of this
                    // process; they run in the order the rows come back.
                    NP.CargarDeshacer(dProceso);
                    NovPeriodicaFltDs.DeshacerDataTable deshacer;
                    deshacer = (NovPeriodicaFltDs.DeshacerDataTable)NP.DataSourceDeshacer;
                    foreach (NovPeriodicaFltDs.DeshacerRow row in deshacer.Rows)
                    {
                        sComando = "";

                        // Rows without a command are skipped; each stored command is executed as
                        // it stands, restoring a closed novelty's end date or deleting an inserted
                        // one.
                        if (!row.IsComandoNull())
                        {
                            sComando = row.Comando.ToString();
                            NP.EjecutaComandoDeshacer(sComando);
                        }
                    }

                    // Novelties and undo records are removed only after every command ran. An
                    // exception in the loop skips both calls, and nothing here reverts the
                    // commands already executed.
                    NP.BorrarNovedadesImportadas(dProceso);
                    NP.BorrarDeshacer(dProceso);
                }
                return "El proceso fue ejecutado con exito.";
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                return ex.ToString();
            }
        }
        /// <summary>
        /// Removes imported occasional novelties in one call. No process number is passed, so what
        /// counts as imported is decided entirely inside NovOcasionalBD.
        /// </summary>
        public string EliminarNovOcasional()
        {
            try
            {
                
                using (NovOcasionalBD NO = new NovOcasionalBD(Motor))
                {
                    NO.BorrarNovedadesImportadas() ;
                }
                return "El proceso fue ejecutado con exito.";
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                return ex.ToString();
            }
        }

        /// <summary>
        /// Reads a date as two-digit day, month and four-digit year at positions 0-1, 3-4 and 6-9,
        /// ignoring the characters between them, so "15/03/2024" and "15-03-2024" both give 15
        /// March 2024. On any failure it writes "La fecha de &lt;Campo&gt; no es valida." to
        /// sRespuesta and returns 01/01/1900; callers must test sRespuesta rather than the returned
        /// date.
        /// </summary>
        public DateTime ConvertirFecha(string Dato, string Campo)
        {
            int iDia = 0, iMes = 0, iAno = 0;
            try
            {
                // All three guards test the first two characters; when those are not numeric, day,
                // month and year stay 0 and the DateTime constructor throws into the catch.
                if (Validar.EsNumero(Dato.Substring(0, 2)))
                    iDia = int.Parse(Dato.Substring(0, 2));

                if (Validar.EsNumero(Dato.Substring(0, 2)))
                    iMes = int.Parse(Dato.Substring(3, 2));

                if (Validar.EsNumero(Dato.Substring(0, 2)))
                    iAno = int.Parse(Dato.Substring(6, 4));

                // Impossible dates such as "31/02/2024" throw here and take the failure path; text
                // shorter than 10 characters already throws in Substring.
                DateTime fecha = new DateTime(iAno, iMes, iDia);
                return fecha;
            }
            catch
            {
                sRespuesta = "La fecha de " + Campo + " no es valida.";
                // The fallback date is returned together with the message; the method never clears
                // sRespuesta, so a previous message is kept when parsing succeeds.
                return new DateTime(1900, 1, 1);
            }
        }

        /// <summary>
        /// Answers whether new observations describe a change: false when the stored text is empty
        /// or equal to the new one. Stored "Ajuste de enero" and new "Ajuste de febrero" gives
        /// true; stored "" gives false whatever the new text.
        /// </summary>
        public bool ValidarObservaciones(string Observaciones, string NuevasObs)
        {
            if (Observaciones == "")
            {
                return false;
            }
            if (Observaciones == NuevasObs)
            {
                return false;
            }
            return true;
        }
    }
}
