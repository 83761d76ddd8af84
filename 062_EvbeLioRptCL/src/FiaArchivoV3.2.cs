/*
 * Turns the rows of a DataTable into text lines of a flat file, with fields either packed at fixed
 * widths or each followed by a caller-given separator when the Excel flag is set. PlanillaNGenerar
 * makes six passes over the table and sends each row whose column 18 is "A" or "C" to one line
 * writer per pass. PlanillaNLineaNormal formats one row field by field into the shared builder
 * sbLinea. CrearTitulos fills that same builder with a header row. Both then write through
 * prcHerramientas.EscribirLinea, threading the posicion field from call to call. The line writer
 * also updates the shared fields dFila, dSecuencia and iDebugError.
 */
using System;
using System.Data;
using System.Text;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EvbeLio.HG.Modelo;
using EVROLIN.HG.Proceso;
// using EvbeLio.Rpt.CL.AppReportes; (no part declares this namespace)
// using EvbeLio.CL.Modelo.Shared; (no part declares this namespace)


namespace EvbeLio.Rpt.CL
{
    public partial class FiaArchivoV3:BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Six passes run over the same table, in a fixed order: normal lines, then sanción,
        /// incapacidad, licencia mate/pate, vacaciones and licencia remunerada. All lines of one
        /// kind for every row come out before the next kind starts. With rows R1 and R2, the normal
        /// line of R1 and then of R2 comes first, and only after that any sanción line of R1. Each
        /// writer may still skip a row by its own test.
        /// </summary>
        private void PlanillaNGenerar(DataTable dtPlanillaN, bool Excel = false, string Separador = "")
        {
            DataTableReader dtrAfiliado = null;
            dtrAfiliado = dtPlanillaN.CreateDataReader();
            while (dtrAfiliado.Read())
            {
                // Both branches call the same writer, so the test only limits the pass to rows
                // whose column 18 is "A" or "C". A row holding any other value, such as "B",
                // produces no line in any pass. A DBNull in column 18 makes GetString throw and
                // ends the whole method.
                if (dtrAfiliado.GetString(18).Equals("A"))
                    PlanillaNLineaNormal(dtrAfiliado, Excel, Separador);
                else if (dtrAfiliado.GetString(18).Equals("C"))
                    PlanillaNLineaNormal(dtrAfiliado, Excel, Separador);
            }
            // A DataTableReader only reads forward and the previous loop left it at the end, so
            // every pass needs a fresh reader over the same table.
            dtrAfiliado = dtPlanillaN.CreateDataReader();
            while (dtrAfiliado.Read())
            {
                if (dtrAfiliado.GetString(18).Equals("A"))
                    PlanillaNLineaSancion(dtrAfiliado, Excel, Separador);
                else if (dtrAfiliado.GetString(18).Equals("C"))
                    PlanillaNLineaSancion(dtrAfiliado, Excel, Separador);
            }
            dtrAfiliado = dtPlanillaN.CreateDataReader();
            while (dtrAfiliado.Read())
            {
                if (dtrAfiliado.GetString(18).Equals("A"))
                    PlanillaNLineaIncapacidad(dtrAfiliado, Excel, Separador);
                else if (dtrAfiliado.GetString(18).Equals("C"))
                    PlanillaNLineaIncapacidad(dtrAfiliado, Excel, Separador);
            }
            dtrAfiliado = dtPlanillaN.CreateDataReader();
            while (dtrAfiliado.Read())
            {
                if (dtrAfiliado.GetString(18).Equals("A"))
                    PlanillaNLineaLiceMatePate(dtrAfiliado, Excel, Separador);
                else if (dtrAfiliado.GetString(18).Equals("C"))
                    PlanillaNLineaLiceMatePate(dtrAfiliado, Excel, Separador);
            }
            dtrAfiliado = dtPlanillaN.CreateDataReader();
            while (dtrAfiliado.Read())
            {
                if (dtrAfiliado.GetString(18).Equals("A"))
                    PlanillaNLineaVac(dtrAfiliado, Excel, Separador);
                else if (dtrAfiliado.GetString(18).Equals("C"))
                    PlanillaNLineaVac(dtrAfiliado, Excel, Separador);
            }
            // This last pass reads the table one more time, so it must run before the table is
            // emptied below.
            dtrAfiliado = dtPlanillaN.CreateDataReader();
            while (dtrAfiliado.Read())
            {
                if (dtrAfiliado.GetString(18).Equals("A"))
                    PlanillaNLineaLicRemun(dtrAfiliado, Excel, Separador);
                else if (dtrAfiliado.GetString(18).Equals("C"))
                    PlanillaNLineaLicRemun(dtrAfiliado, Excel, Separador);
            }

            // Empties the caller's DataTable once all six passes are done. Rows are gone after
            // this call, so nothing may read dtPlanillaN afterwards expecting data.
            dtPlanillaN.Clear();
        }

        /// <summary>
        /// Builds the header row in the shared builder and writes it. Every name is followed by
        /// Separador, including the last, so the row ends with a separator. With an empty Separador
        /// the names run together with no gap.
        /// </summary>
        private void CrearTitulos(string Separador)
        {
            // sbLinea is a shared field that may still hold the previous line, so it is reset
            // before the header names go in.
            sbLinea.Clear();
            sbLinea.Append("TipoReg" + Separador);
            sbLinea.Append("Secuencia" + Separador);
            sbLinea.Append("Tipo Doc" + Separador);
            sbLinea.Append("Identificacion" + Separador);
            sbLinea.Append("Tipo Cotizante" + Separador);
            sbLinea.Append("Sub Tipo Cotizante" + Separador);
            sbLinea.Append("Extranjero NO AFP" + Separador);
            sbLinea.Append("Reside Exterior" + Separador);
            sbLinea.Append("CodCiudadUbicacion" + Separador);
            sbLinea.Append("P Apellido" + Separador);
            sbLinea.Append("S Apellido" + Separador);
            sbLinea.Append("P Nombre" + Separador);
            sbLinea.Append("S Nombre" + Separador);
            sbLinea.Append("ING" + Separador);
            sbLinea.Append("RET" + Separador);
            sbLinea.Append("TDE" + Separador);
            sbLinea.Append("TAE" + Separador);
            sbLinea.Append("TDP" + Separador);
            sbLinea.Append("TAP" + Separador);
            sbLinea.Append("VSP" + Separador);
            sbLinea.Append("VTE" + Separador);
            sbLinea.Append("VST" + Separador);
            sbLinea.Append("SLN" + Separador);
            sbLinea.Append("IGE" + Separador);
            sbLinea.Append("LMA" + Separador);
            sbLinea.Append("VAC" + Separador);
            sbLinea.Append("AVP" + Separador);
            sbLinea.Append("VCT" + Separador);
            sbLinea.Append("IRP" + Separador);
            sbLinea.Append("Cod AFP" + Separador);
            sbLinea.Append("Cod AFP Traslado" + Separador);
            sbLinea.Append("Cod EPS" + Separador);
            sbLinea.Append("Cod EPS Traslado" + Separador);
            sbLinea.Append("Cod CCF" + Separador);
            sbLinea.Append("Dias AFP" + Separador);
            sbLinea.Append("Dias EPS" + Separador);
            sbLinea.Append("Dias ARP" + Separador);
            sbLinea.Append("Dias CCF" + Separador);
            sbLinea.Append("Salario" + Separador);
            sbLinea.Append("Integral" + Separador);
            sbLinea.Append("IBC AFP" + Separador);
            sbLinea.Append("IBC EPS" + Separador);
            sbLinea.Append("IBC ARP" + Separador);
            sbLinea.Append("IBC CCF" + Separador);
            sbLinea.Append("Tarifa AFP" + Separador);
            sbLinea.Append("Cotiz Obliga" + Separador);
            sbLinea.Append("Aporte Vol" + Separador);
            sbLinea.Append("Cotiz Vol" + Separador);
            sbLinea.Append("Total Cotiz" + Separador);
            sbLinea.Append("FSP" + Separador);
            sbLinea.Append("FSP SUBCUENTA" + Separador);
            sbLinea.Append("Valor No Retenido" + Separador);
            sbLinea.Append("Tarifa EPS" + Separador);
            sbLinea.Append("Cotiz Obliga" + Separador);
            sbLinea.Append("UPC" + Separador);
            sbLinea.Append("No IGE" + Separador);
            sbLinea.Append("Valor IGE" + Separador);
            sbLinea.Append("No LMA" + Separador);
            sbLinea.Append("Valor LMA" + Separador);
            sbLinea.Append("Tarifa ARP" + Separador);
            sbLinea.Append("Centro Trab" + Separador);
            sbLinea.Append("Cotiz Obliga" + Separador);
            sbLinea.Append("Tarifa CCF" + Separador);
            sbLinea.Append("Aporte CCF" + Separador);
            sbLinea.Append("Tarifa SENA" + Separador);
            sbLinea.Append("Aporte SENA" + Separador);
            sbLinea.Append("Tarifa ICBF" + Separador);
            sbLinea.Append("Aporte ICBF" + Separador);
            sbLinea.Append("Tarifa ESAP" + Separador);
            sbLinea.Append("Aporte ESAP" + Separador);
            sbLinea.Append("Tarifa MIN" + Separador);
            sbLinea.Append("Aporte MIN" + Separador);
            sbLinea.Append("Tipo Documento de Beneficiario Upc Adicional" + Separador);
            sbLinea.Append("Nro. Documento de Beneficiario Upc Adicional" + Separador);
            sbLinea.Append("Cotizante Exonerado Ley 1607 de 2012" + Separador);
            sbLinea.Append("CODIGO ARL INDEPENDIENTE" + Separador);
            sbLinea.Append("CLASE DE RIESGO" + Separador);
            sbLinea.Append("INDICADOR DE TARIFAS ESPECIALES EN PENSIONES" + Separador);
            sbLinea.Append("FECHA DE INGRESO" + Separador);
            sbLinea.Append("FECHA DE RETIRO" + Separador);
            sbLinea.Append("FECHA DE INICIO VSP" + Separador);
            sbLinea.Append("FECHA DE INICIO SLN" + Separador);
            sbLinea.Append("FECHA DE FINAL SLN" + Separador);
            sbLinea.Append("FECHA DE INICIO IGE" + Separador);
            sbLinea.Append("FECHA  FINAL IGE" + Separador);
            sbLinea.Append("FECHA INICO LMA" + Separador);
            sbLinea.Append("FECHA FINAL LMA" + Separador);
            sbLinea.Append("FECHA DE INICIO VAC" + Separador);
            sbLinea.Append("FECHA FINAL VAC" + Separador);
            sbLinea.Append("FECHA DE INICIO VCT" + Separador);
            sbLinea.Append("FECHA DE FINAL VCT" + Separador);
            sbLinea.Append("FECHA DE INICO IRL" + Separador);
            sbLinea.Append("FECHA FINAL IRL" + Separador);
            sbLinea.Append("IBC OTRO PARAFISCALES" + Separador);
            sbLinea.Append("NUMERO DE HORAS LABORADAS" + Separador);
            sbLinea.Append("Fecha Radicacion Exterior" + Separador);
            sbLinea.Append("Actividad Economica" + Separador);

            // Reemplaza todas las ñ y acentos
            if (bCterEspeciales)
                sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
            // EscribirLinea returns the next position, and that value is stored back so the next
            // write continues from there. Writes therefore have to happen one after another
            // through this field.
            posicion = prcHerramientas.EscribirLinea(sbLinea, true, false, posicion);
        }

        /// <summary>
        /// Writes one fixed-layout line for a row, reading columns by ordinal. A field read with
        /// GetString or GetDecimal throws on DBNull, and before the try block that exception leaves
        /// this method and the pass loop. A field read through Funcion.Nvl gets the given fallback
        /// instead. Every field appends Separador only when Excel is true; otherwise fields are
        /// packed back to back, and each one's position depends on the widths before it.
        /// </summary>
        private void PlanillaNLineaNormal(IDataReader dtPlanillaNReader, bool Excel = false, string Separador = "")
        {
            // Rows whose column 71 is zero or negative write nothing. They also do not advance
            // dFila, so they leave no gap in the sequence numbers.
            if (dtPlanillaNReader.GetDecimal(71) > 0)
            {
                
                // dFila counts written lines across calls. For example, if the first and third
                // rows pass the test above, they get sequence values 1 and 2.
                dFila += 1;
                dSecuencia = dFila;//En cada empleado reinicia secuencia de conceptos

                // Runs once per written row, before the text is built, with the identification
                // from column 2 and the column 41 amount that the line also prints as a 9-wide
                // field further on.
                AgregarEmpleadoValor(dtPlanillaNReader.GetString(2), dtPlanillaNReader.GetDecimal(41));

                sbLinea.Clear();
                // "02" opens every line this method writes, ahead of the sequence number, which
                // goes to LPad with width 5 and fill '0'.
                sbLinea.Append("02" + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(dSecuencia.ToString(), 5, '0') + (Excel ? Separador : ""));
                // Column 1 may be null and falls back to a space. Column 2 is read directly and
                // goes to RPad with width 16.
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 1, " ").ToString(), 2, ' ') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.RPad(dtPlanillaNReader.GetString(2), 16, ' ') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetDecimal(3).ToString(), 2, '0') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 4, 0).ToString(), 2, '0') + (Excel ? Separador : ""));
                sbLinea.Append(dtPlanillaNReader.GetString(5) + (Excel ? Separador : ""));
                // In header order these two fields are "Reside Exterior" and "CodCiudadUbicacion".
                // When column 155 is "S", an "X" is written and the city code from column 6 is
                // replaced by five spaces. Any other value writes a blank flag and column 6 with
                // width 5, or 0 when it is null.
                if (dtPlanillaNReader.GetString(155) == "S")
                {
                    sbLinea.Append("X" + (Excel ? Separador : ""));
                    sbLinea.Append(Funcion.LPad(" ", 5, ' ') + (Excel ? Separador : ""));
                }
                else
                {
                    sbLinea.Append(" " + (Excel ? Separador : ""));
                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 6, 0).ToString(), 5, '0') + (Excel ? Separador : ""));
                }
                // Name parts are trimmed before padding. Surnames and first names get width 20 and
                // the optional second parts get width 30, with null second parts falling back to a
                // space.
                sbLinea.Append(Funcion.RPad(dtPlanillaNReader.GetString(7).Trim(), 20, ' ') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.RPad(Funcion.Nvl(dtPlanillaNReader, 8, ' ').ToString().Trim(), 30, ' ') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.RPad(dtPlanillaNReader.GetString(9).Trim(), 20, ' ') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.RPad(Funcion.Nvl(dtPlanillaNReader, 10, ' ').ToString().Trim(), 30, ' ') + (Excel ? Separador : ""));
                // Columns 11 to 19 are appended exactly as read, with no padding. Their width in
                // the packed line is whatever the data holds, normally one character.
                sbLinea.Append(dtPlanillaNReader.GetString(11) + (Excel ? Separador : ""));
                sbLinea.Append(dtPlanillaNReader.GetString(12) + (Excel ? Separador : ""));
                sbLinea.Append(dtPlanillaNReader.GetString(13) + (Excel ? Separador : ""));
                sbLinea.Append(dtPlanillaNReader.GetString(14) + (Excel ? Separador : ""));
                sbLinea.Append(dtPlanillaNReader.GetString(15) + (Excel ? Separador : ""));
                sbLinea.Append(dtPlanillaNReader.GetString(16) + (Excel ? Separador : ""));
                sbLinea.Append(dtPlanillaNReader.GetString(17) + (Excel ? Separador : ""));
                sbLinea.Append(dtPlanillaNReader.GetString(18) + (Excel ? Separador : ""));
                sbLinea.Append(dtPlanillaNReader.GetString(19) + (Excel ? Separador : ""));
                // These four one-character blanks are written for every normal line. Reader
                // columns 20 to 23 are not read here.
                sbLinea.Append(" " + (Excel ? Separador : ""));//AVP
                sbLinea.Append(" " + (Excel ? Separador : ""));//VCT
                sbLinea.Append(" " + (Excel ? Separador : ""));//IRP
                sbLinea.Append(" " + (Excel ? Separador : ""));//AFC
                sbLinea.Append(dtPlanillaNReader.GetString(24) + (Excel ? Separador : ""));
                sbLinea.Append(dtPlanillaNReader.GetString(25) + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 26, 0).ToString(), 2, '0') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.RPad(Funcion.Nvl(dtPlanillaNReader, 27, ' ').ToString(), 6, ' ') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.RPad(Funcion.Nvl(dtPlanillaNReader, 28, ' ').ToString(), 6, ' ') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.RPad(Funcion.Nvl(dtPlanillaNReader, 29, ' ').ToString(), 6, ' ') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.RPad(Funcion.Nvl(dtPlanillaNReader, 30, ' ').ToString(), 6, ' ') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.RPad(Funcion.Nvl(dtPlanillaNReader, 31, ' ').ToString(), 6, ' ') + (Excel ? Separador : ""));
                // Columns 32 to 35 go out with width 2 and fill '0'. Column 36 and columns 38 to
                // 41 go out with width 9. Column 37 is copied as is.
                sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetDecimal(32).ToString(), 2, '0') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetDecimal(33).ToString(), 2, '0') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetDecimal(34).ToString(), 2, '0') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetDecimal(35).ToString(), 2, '0') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetDecimal(36).ToString(), 9, '0') + (Excel ? Separador : ""));
                sbLinea.Append(dtPlanillaNReader.GetString(37) + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetDecimal(38).ToString(), 9, '0') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetDecimal(39).ToString(), 9, '0') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetDecimal(40).ToString(), 9, '0') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetDecimal(41).ToString(), 9, '0') + (Excel ? Separador : ""));
                // A zero rate becomes the literal "0.00000", which is 7 characters long, the same
                // width passed to RPad for non-zero rates. Replace turns a comma decimal separator
                // from ToString under the current culture into a dot.
                sbLinea.Append((dtPlanillaNReader.GetDecimal(42) != 0 ? Funcion.RPad(dtPlanillaNReader.GetDecimal(42).ToString(), 7, '0').Replace(",", ".") : "0.00000") + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetDecimal(43).ToString(), 9, '0') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 44, 0).ToString(), 9, '0') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 45, 0).ToString(), 9, '0') + (Excel ? Separador : ""));
                // The subtotal is column 43 plus columns 44 and 45, with nulls counted as 0. For
                // example, 150000 + 20000 + null gives 170000, which is written as a 9-wide field.
                decimal dSubtotalCotizacion = dtPlanillaNReader.GetDecimal(43) + Convert.ToDecimal(Funcion.Nvl(dtPlanillaNReader, 44, 0)) + Convert.ToDecimal(Funcion.Nvl(dtPlanillaNReader, 45, 0));
                sbLinea.Append(Funcion.LPad(dSubtotalCotizacion.ToString(), 9, '0') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetDecimal(46).ToString(), 9, '0') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetDecimal(47).ToString(), 9, '0') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 48, 0).ToString(), 9, '0') + (Excel ? Separador : ""));
                sbLinea.Append((dtPlanillaNReader.GetDecimal(49) != 0 ? Funcion.RPad(dtPlanillaNReader.GetDecimal(49).ToString(), 7, '0').Replace(",", ".") : "0.00000") + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetDecimal(50).ToString(), 9, '0') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 51, 0).ToString(), 9, '0') + (Excel ? Separador : ""));
                // en los archivos se indica cuando un empleado tiene un valor (indicador para el empleado)
                iDebugError = 3;
                // When column 52 is non-zero, the flag is "1", otherwise a space, padded to 15.
                // The amount itself follows with width 9, so a zero amount still prints as a
                // padded 0.
                sbLinea.Append(Funcion.RPad((decimal.Parse(Funcion.Nvl(dtPlanillaNReader, 52, 0).ToString())) == 0 ? " " : "1" , 15, ' ') + (Excel ? Separador : ""));

                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 52, 0).ToString(), 9, '0') + (Excel ? Separador : ""));

                // iDebugError records the last step reached (3 to 6). If a later call throws, the
                // field keeps that value for whoever reads it.
                iDebugError = 4;
                // Column 53 gets the same flag-plus-amount pair as column 52: "1" or a space
                // padded to 15, then the amount with width 9.
                sbLinea.Append(Funcion.RPad((decimal.Parse(Funcion.Nvl(dtPlanillaNReader, 53, 0).ToString())) == 0 ? " " : "1", 15, ' ') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 53, 0).ToString(), 9, '0') + (Excel ? Separador : ""));

                // This rate uses width 9, so its zero literal "0.0000000" is 9 characters long.
                // The rates that follow go back to width 7 with "0.00000".
                sbLinea.Append((dtPlanillaNReader.GetDecimal(54) != 0 ? Funcion.RPad(dtPlanillaNReader.GetDecimal(54).ToString(), 9, '0').Replace(",", ".") :
                                                                        "0.0000000") + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetDecimal(55).ToString(), 9, '0') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetDecimal(56).ToString(), 9, '0') + (Excel ? Separador : ""));
                sbLinea.Append((dtPlanillaNReader.GetDecimal(57) != 0 ? Funcion.RPad(dtPlanillaNReader.GetDecimal(57).ToString(), 7, '0').Replace(",", ".") :
                                                                        "0.00000") + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetDecimal(58).ToString(), 9, '0') + (Excel ? Separador : ""));
                sbLinea.Append((dtPlanillaNReader.GetDecimal(59) != 0 ? Funcion.RPad(dtPlanillaNReader.GetDecimal(59).ToString(), 7, '0').Replace(",", ".") :
                                                                        "0.00000") + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetDecimal(60).ToString(), 9, '0') + (Excel ? Separador : ""));
                sbLinea.Append((dtPlanillaNReader.GetDecimal(61) != 0 ? Funcion.RPad(dtPlanillaNReader.GetDecimal(61).ToString(), 7, '0').Replace(",", ".") :
                                                                        "0.00000") + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetDecimal(62).ToString(), 9, '0') + (Excel ? Separador : ""));
                sbLinea.Append((dtPlanillaNReader.GetDecimal(63) != 0 ? Funcion.RPad(dtPlanillaNReader.GetDecimal(63).ToString(), 7, '0').Replace(",", ".") :
                                                                        "0.00000") + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetDecimal(64).ToString(), 9, '0') + (Excel ? Separador : ""));

                iDebugError = 5;
                // Column 65 is tested through Nvl so that a null counts as zero and takes the
                // literal branch. GetDecimal is only reached for non-null, non-zero values.
                sbLinea.Append((decimal.Parse(Funcion.Nvl(dtPlanillaNReader, 65, 0).ToString()) != 0 ? Funcion.RPad(dtPlanillaNReader.GetDecimal(65).ToString(), 7, '0').Replace(",", ".") :
                                                                        "0.00000") + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 66, 0).ToString(), 9, '0') + (Excel ? Separador : ""));
                // In header order these are the beneficiary document type (2 blanks), the
                // beneficiary document number (16 blanks) and the exoneration flag, which is
                // always "N".
                sbLinea.Append(Funcion.RPad(" ", 2, ' ') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.RPad(" ", 16, ' ') + (Excel ? Separador : ""));
                sbLinea.Append("N" + (Excel ? Separador : ""));
                // GetValue with ToString does not throw on DBNull, because DBNull converts to an
                // empty string. This field therefore always lands before the guarded block, padded
                // to 6.
                sbLinea.Append(Funcion.RPad(dtPlanillaNReader.GetValue(83).ToString(), 6, ' ') + (Excel ? Separador : ""));
                // The rollback length is taken after column 83 has been written. A failure in the
                // block below keeps everything up to and including that field.
                int iLargoAntesRecibo = sbLinea.Length;
                try
                {
                    // Column 84 is written only when it is present, not blank and not "0"; every
                    // other case writes one space. For example, "3" writes "3", while null, "" and
                    // "0" all write " ".
                    if (dtPlanillaNReader.GetValue(84) != null && dtPlanillaNReader.GetValue(84) != System.DBNull.Value
                        && !String.IsNullOrWhiteSpace(dtPlanillaNReader.GetValue(84).ToString())
                        && String.Compare(dtPlanillaNReader.GetValue(84).ToString(), "0", true) != 0)
                        sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetValue(84).ToString(), 1, ' ') + (Excel ? Separador : ""));
                    else
                        sbLinea.Append(" " + (Excel ? Separador : ""));

                    // A second one-character field depends on the same column. For example, "5" in
                    // column 84 writes "1", and any other value, including null, writes a space.
                    sbLinea.Append((dtPlanillaNReader.GetValue(84).ToString() == "5" ? "1" : " ") + (Excel ? Separador : ""));
                    EscribirFechaConValidacion(dtPlanillaNReader.GetValue(85).ToString(), sbLinea, Excel, Separador);
                    // In header order this is "FECHA DE RETIRO". The date from column 86 is passed
                    // only when column 12, the RET flag written earlier, is "X"; otherwise a space
                    // goes in.
                    EscribirFechaConValidacion(dtPlanillaNReader.GetString(12) == "X" ? dtPlanillaNReader.GetValue(86).ToString() : " ", sbLinea, Excel, Separador);
                    EscribirFechaConValidacion(dtPlanillaNReader.GetValue(87).ToString(), sbLinea, Excel, Separador);
                    // Eight date slots get a single space here instead of reader data, so normal
                    // lines never fill those dates.
                    EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);//SLN
                    EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);//SLN
                    EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);//IGE
                    EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);//IGE
                    EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);//LMA
                    EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);//LMA
                    EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);
                    EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);
                    // Columns 96 and 97 are passed as strings, and a DBNull becomes "". The two
                    // calls after them pass "" instead of a space.
                    EscribirFechaConValidacion(dtPlanillaNReader.GetValue(96).ToString(), sbLinea, Excel, Separador);//Vac
                    EscribirFechaConValidacion(dtPlanillaNReader.GetValue(97).ToString(), sbLinea, Excel, Separador);//Vac
                    EscribirFechaConValidacion("", sbLinea, Excel, Separador);
                    EscribirFechaConValidacion("", sbLinea, Excel, Separador);
                    // Column 100 is read with GetValue, so a null gives an empty string to LPad
                    // rather than an exception.
                    sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetValue(100).ToString(), 9, '0') + (Excel ? Separador : ""));
                    iDebugError = 6;
                    decimal Codigo = decimal.Parse(dtPlanillaNReader.GetDecimal(3).ToString());
                    string numDias = "0";
                    // Column 3 decides the day count. For Codigo 12 or 19 the field is "0"
                    // whatever column 101 holds; for Codigo 1 the text of column 101 is used.
                    // Either way the result goes to LPad with width 3.
                    if (Codigo != 12 && Codigo != 19) numDias  = dtPlanillaNReader.GetValue(101).ToString();
                    sbLinea.Append(Funcion.LPad(numDias, 3, '0') + (Excel ? Separador : ""));
                    EscribirFechaConValidacion("", sbLinea, Excel, Separador);
                    // Column 176 closes the line with width 7, or 0 when it is null.
                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 176, 0).ToString(), 7, '0') + (Excel ? Separador : ""));
                }
                catch (Exception)
                {
                    // Anything that fails from column 84 onward lands here. The catch drops what
                    // this block had already written and appends 174 blanks in its place, so the
                    // line is still emitted instead of aborting the whole file.
                    sbLinea.Length = iLargoAntesRecibo;
                    // In Excel mode only one separator follows the 174 blanks, where the try block
                    // appends one after each field.
                    sbLinea.Append(Funcion.LPad(" ", 174, ' ') + (Excel ? Separador : ""));
                }

                // Reemplaza todas las ñ y acentos
                if (bCterEspeciales)
                    sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                // Receives the same reader, still positioned on this row. It must run before the
                // caller's loop calls Read again.
                prcHerramientas.GenerarNodoGuia(dtPlanillaNReader);
                // The finished line is written and posicion advances, after the optional accent
                // replacement has had its turn on the builder.
                posicion = prcHerramientas.EscribirLinea(sbLinea, true, false, posicion);

                
            }
        }
    }
}
