/*
 * Builds one detail line of a flat file from the row the data reader is on, but only when column
 * 22 holds "X". It first advances the shared row counter and registers column 2 together with
 * column 131 through AgregarEmpleadoValor. It then appends every field in a fixed order to the
 * shared sbLinea builder, and adds Separador after each field when Excel is true. After the line
 * is built, special characters are replaced if bCterEspeciales is set, GenerarNodoGuia receives
 * the same reader row, and EscribirLinea writes the line and returns the new posicion. The caller
 * must position the reader on a row before calling, because every value is read from that current
 * row.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.CL.Modelo;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Para  información de Pagos de Planilla Unica- PL de la Seguridad Social
    /// </summary>
    public partial class FiaArchivoV3 : EVROLIN.HG.BD.BaseBD, EVROLIN.HG.Proceso.IArchivosPLanos
    {
        private void PlanillaNLineaLiceMatePate(IDataReader dtPlanillaNReader, bool Excel = false, String Separador = "")
        {
            // Rows whose column 22 is anything other than exactly "X" are skipped entirely: the
            // counter does not move, nothing is registered and no line is written.
            if (dtPlanillaNReader.GetString(22) == "X")
            {
                // dFila advances only for rows that are written, so sequence numbers stay
                // consecutive even when rows are skipped. dSecuencia takes the same value for the
                // second field.
                dFila++;
                dSecuencia = dFila;
                // This runs before any field is formatted, so the value is already recorded if a
                // later read outside the try block throws.
                AgregarEmpleadoValor(Convert.ToString(dtPlanillaNReader.GetString(2)), dtPlanillaNReader.IsDBNull(131) ? decimal.Zero : Convert.ToDecimal(dtPlanillaNReader.GetValue(131)));

                // sbLinea is shared and reused for every row, so it must be cleared here or the
                // previous row's text would lead this line.
                sbLinea.Clear();

                // With Excel false, no separator is added and the fields run together. In that
                // mode each field's position depends only on the widths of the fields before it.
                sbLinea.Append("02" + (Excel == true ? Separador : ""));
                sbLinea.Append(Funcion.LPad(dSecuencia.ToString(), 5, '0') + (Excel == true ? Separador : ""));
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 1, " ").ToString(), 2, ' ') + (Excel == true ? Separador : ""));
                sbLinea.Append(Funcion.RPad(dtPlanillaNReader.GetString(2), 16, ' ') + (Excel == true ? Separador : ""));
                // Column 3 is read directly as a decimal, while column 4 goes through Funcion.Nvl
                // with a default of 0.
                sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetDecimal(3).ToString(), 2, '0') + (Excel == true ? Separador : ""));
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 4, 0).ToString(), 2, '0') + (Excel == true ? Separador : ""));
                // Column 5 is appended as-is with no padding, so this field's width comes from the
                // data.
                sbLinea.Append(dtPlanillaNReader.GetString(5) + (Excel == true ? Separador : ""));
                // When column 155 is "S", the line gets "X" and a blank five-wide field. Otherwise
                // it gets a blank and column 6 zero-filled to five.
                if (dtPlanillaNReader.GetString(155) == "S")
                {
                    sbLinea.Append(("X" + (Excel == true ? Separador : "")));
                    sbLinea.Append(Funcion.LPad(" ", 5, ' ') + (Excel == true ? Separador : ""));
                }
                else
                {
                    sbLinea.Append(" " + (Excel == true ? Separador : ""));
                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 6, 0).ToString(), 5, '0') + (Excel == true ? Separador : ""));
                }
                // Columns 7 to 10 are trimmed and then padded on the right to 20, 30, 20 and 30.
                // Columns 8 and 10 go through Nvl with a blank default.
                sbLinea.Append(Funcion.RPad(dtPlanillaNReader.GetString(7).Trim(), 20, ' ') + (Excel == true ? Separador : ""));
                sbLinea.Append(Funcion.RPad(Funcion.Nvl(dtPlanillaNReader, 8, ' ').ToString().Trim(), 30, ' ') + (Excel == true ? Separador : ""));
                sbLinea.Append(Funcion.RPad(dtPlanillaNReader.GetString(9).Trim(), 20, ' ') + (Excel == true ? Separador : ""));
                sbLinea.Append(Funcion.RPad(Funcion.Nvl(dtPlanillaNReader, 10, ' ').ToString().Trim(), 30, ' ') + (Excel == true ? Separador : ""));
                // Constant one-character blank fields. Only columns 18 and 22 supply values in
                // this stretch.
                sbLinea.Append(" " + (Excel == true ? Separador : ""));
                sbLinea.Append(" " + (Excel == true ? Separador : ""));
                sbLinea.Append(" " + (Excel == true ? Separador : ""));
                sbLinea.Append(" " + (Excel == true ? Separador : ""));
                sbLinea.Append(" " + (Excel == true ? Separador : ""));
                sbLinea.Append(" " + (Excel == true ? Separador : ""));
                sbLinea.Append(" " + (Excel == true ? Separador : ""));
                sbLinea.Append(dtPlanillaNReader.GetString(18) + (Excel == true ? Separador : ""));
                sbLinea.Append(" " + (Excel == true ? Separador : ""));
                sbLinea.Append(" " + (Excel == true ? Separador : ""));
                sbLinea.Append(" " + (Excel == true ? Separador : ""));
                // Because of the guard at the top of the method, column 22 is always "X" at this
                // point.
                sbLinea.Append(dtPlanillaNReader.GetString(22) + (Excel == true ? Separador : ""));
                sbLinea.Append(" " + (Excel == true ? Separador : ""));
                sbLinea.Append(" " + (Excel == true ? Separador : ""));
                sbLinea.Append(" " + (Excel == true ? Separador : ""));
                // Column 26, and then columns 27 to 31 each set to width 6 with blanks.
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 26, 0).ToString(), 2, '0') + (Excel == true ? Separador : ""));
                sbLinea.Append(Funcion.RPad(Funcion.Nvl(dtPlanillaNReader, 27, ' ').ToString(), 6, ' ') + (Excel == true ? Separador : ""));
                sbLinea.Append(Funcion.RPad(Funcion.Nvl(dtPlanillaNReader, 28, ' ').ToString(), 6, ' ') + (Excel == true ? Separador : ""));
                sbLinea.Append(Funcion.RPad(Funcion.Nvl(dtPlanillaNReader, 29, ' ').ToString(), 6, ' ') + (Excel == true ? Separador : ""));
                sbLinea.Append(Funcion.RPad(Funcion.Nvl(dtPlanillaNReader, 30, ' ').ToString(), 6, ' ') + (Excel == true ? Separador : ""));
                sbLinea.Append(Funcion.RPad(Funcion.Nvl(dtPlanillaNReader, 31, ' ').ToString(), 6, ' ') + (Excel == true ? Separador : ""));

                // Column 128 fills this field and again the fourth one of this group. The two
                // fields between them depend on bReportarDiasESPARL.
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 128, 0).ToString(), 2, '0') + (Excel == true ? Separador : ""));
                // When bReportarDiasESPARL is false and EsDocente holds, the field becomes "00".
                // A non-numeric column 2 identifier is taken as not EsDocente.
                sbLinea.Append(Funcion.LPad(bReportarDiasESPARL ? Funcion.Nvl(dtPlanillaNReader, 128, 0).ToString() : (EsDocenteIdentificacionPlanilla(dtPlanillaNReader.GetString(2)) == true ? "00" : Funcion.Nvl(dtPlanillaNReader, 128, 0)).ToString(), 2, '0') + (Excel == true ? Separador : ""));
                // This is the same choice as the field above, except that when bReportarDiasESPARL
                // is false and the identifier is not EsDocente, column 125 is used instead of 128.
                sbLinea.Append(Funcion.LPad(bReportarDiasESPARL ? Funcion.Nvl(dtPlanillaNReader, 128, 0).ToString() : (EsDocenteIdentificacionPlanilla(dtPlanillaNReader.GetString(2)) == true ? "00" : Funcion.Nvl(dtPlanillaNReader, 125, 0)).ToString(), 2, '0') + (Excel == true ? Separador : ""));
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 128, 0).ToString(), 2, '0') + (Excel == true ? Separador : ""));
                sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetDecimal(36).ToString(), 9, '0') + (Excel == true ? Separador : ""));
                // Column 37 is appended raw, with no padding.
                sbLinea.Append(dtPlanillaNReader.GetString(37) + (Excel == true ? Separador : ""));

                // iDebugError is overwritten with a step number, from 21 to 30, before each group
                // of fields. Its value at any failure therefore marks the last group that was
                // reached.
                iDebugError = 21;
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 130, 0).ToString(), 9, '0') + (Excel == true ? Separador : ""));
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 129, 0).ToString(), 9, '0') + (Excel == true ? Separador : ""));

                iDebugError = 22;
                // If column 115 is zero or negative, the field is "0". Otherwise it is column 142.
                // For example, if column 115 is 0, column 142 is not read at all.
                sbLinea.Append(Funcion.LPad(decimal.Parse(Funcion.Nvl(dtPlanillaNReader, 115, 0).ToString()) <= 0 ? "0" : dtPlanillaNReader.GetDecimal(142).ToString(), 9, '0') + (Excel == true ? Separador : ""));
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 131, 0).ToString(), 9, '0') + (Excel == true ? Separador : ""));

                // A nonzero rate from column 42 becomes text, is padded on the right with zeros to
                // 7, and has any comma turned into a dot, so a culture that uses a comma decimal
                // separator still yields a dot. Zero is written as the literal "0.00000".
                sbLinea.Append((dtPlanillaNReader.GetDecimal(42) != decimal.Zero ? Funcion.RPad(dtPlanillaNReader.GetDecimal(42).ToString(), 7, '0').Replace(",", ".") : "0.00000") + (Excel == true ? Separador : ""));

                iDebugError = 23;
                // Columns 134 and 135 are added together, with null counted as 0. For example,
                // 1000 and 500 give 1500.
                Decimal dTotalRetroIBC = decimal.Parse(Funcion.Nvl(dtPlanillaNReader, 134, 0).ToString()) + decimal.Parse(Funcion.Nvl(dtPlanillaNReader, 135, 0).ToString());
                sbLinea.Append(Funcion.LPad(dTotalRetroIBC.ToString(), 9, '0') + (Excel == true ? Separador : ""));
                iDebugError = 24;
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 44, 0).ToString(), 9, '0') + (Excel == true ? Separador : ""));
                iDebugError = 25;
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 45, 0).ToString(), 9, '0') + (Excel == true ? Separador : ""));
                iDebugError = 26;
                // dTotalIbc adds the retro sum to columns 44 and 45. For example, 1500 + 200000 +
                // 30000 = 231500, which is then zero-filled to 9.
                Decimal dTotalIbc = dTotalRetroIBC + decimal.Parse(Funcion.Nvl(dtPlanillaNReader, 44, 0).ToString()) + decimal.Parse(Funcion.Nvl(dtPlanillaNReader, 45, 0).ToString());
                sbLinea.Append(Funcion.LPad(dTotalIbc.ToString(), 9, '0') + (Excel == true ? Separador : ""));
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 151, 0).ToString(), 9, '0') + (Excel == true ? Separador : ""));
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 152, 0).ToString(), 9, '0') + (Excel == true ? Separador : ""));
                iDebugError = 27;
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 48, 0).ToString(), 9, '0') + (Excel == true ? Separador : ""));
                sbLinea.Append((dtPlanillaNReader.GetDecimal(49) != decimal.Zero ? Funcion.RPad(dtPlanillaNReader.GetDecimal(49).ToString(), 7, '0').Replace(",", ".") : "0.00000") + (Excel == true ? Separador : ""));
                iDebugError = 28;
                // The same pattern as dTotalRetroIBC, using columns 132 and 133.
                Decimal dTotalRetroIBCR = decimal.Parse(Funcion.Nvl(dtPlanillaNReader, 132, 0).ToString()) + decimal.Parse(Funcion.Nvl(dtPlanillaNReader, 133, 0).ToString());
                sbLinea.Append(Funcion.LPad(dTotalRetroIBCR.ToString(), 9, '0') + (Excel == true ? Separador : ""));
                iDebugError = 29;
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 51, 0).ToString(), 9, '0') + (Excel == true ? Separador : ""));

                // Fixed fields that read no column: blanks of width 15 alternate with "0"
                // zero-filled to 9.
                sbLinea.Append(Funcion.RPad(" ", 15, ' ') + (Excel == true ? Separador : ""));
                sbLinea.Append(Funcion.LPad("0", 9, '0') + (Excel == true ? Separador : ""));
                sbLinea.Append(Funcion.RPad(" ", 15, ' ') + (Excel == true ? Separador : ""));
                sbLinea.Append(Funcion.LPad("0", 9, '0') + (Excel == true ? Separador : ""));
                // This rate field is wider than the others (9 rather than 7), so its zero literal
                // has seven decimals instead of five.
                sbLinea.Append((dtPlanillaNReader.GetDecimal(54) != decimal.Zero ? Funcion.RPad(dtPlanillaNReader.GetDecimal(54).ToString(), 9, '0').Replace(",", ".") : "0.0000000") + (Excel == true ? Separador : ""));
                sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetDecimal(55).ToString(), 9, '0') + (Excel == true ? Separador : ""));
                sbLinea.Append(Funcion.LPad("0", 9, '0') + (Excel == true ? Separador : ""));
                // Columns 57, 59, 61 and 63 are rates, each followed by a zero-filled amount from
                // column 136, 137, 140 or 138 respectively.
                sbLinea.Append((dtPlanillaNReader.GetDecimal(57) != decimal.Zero ? Funcion.RPad(dtPlanillaNReader.GetDecimal(57).ToString(), 7, '0').Replace(",", ".") : "0.00000") + (Excel == true ? Separador : ""));
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 136, 0).ToString(), 9, '0') + (Excel == true ? Separador : ""));
                sbLinea.Append((dtPlanillaNReader.GetDecimal(59) != decimal.Zero ? Funcion.RPad(dtPlanillaNReader.GetDecimal(59).ToString(), 7, '0').Replace(",", ".") : "0.00000") + (Excel == true ? Separador : ""));
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 137, 0).ToString(), 9, '0') + (Excel == true ? Separador : ""));
                sbLinea.Append((dtPlanillaNReader.GetDecimal(61) != decimal.Zero ? Funcion.RPad(dtPlanillaNReader.GetDecimal(61).ToString(), 7, '0').Replace(",", ".") : "0.00000") + (Excel == true ? Separador : ""));
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 140, 0).ToString(), 9, '0') + (Excel == true ? Separador : ""));
                sbLinea.Append((dtPlanillaNReader.GetDecimal(63) != decimal.Zero ? Funcion.RPad(dtPlanillaNReader.GetDecimal(63).ToString(), 7, '0').Replace(",", ".") : "0.00000") + (Excel == true ? Separador : ""));
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 138, 0).ToString(), 9, '0') + (Excel == true ? Separador : ""));
                iDebugError = 30;
                // Unlike the other rate fields, column 65 goes through Nvl and decimal.Parse
                // before the zero test. Only the nonzero branch reads it with GetDecimal.
                sbLinea.Append((decimal.Parse(Funcion.Nvl(dtPlanillaNReader, 65, 0).ToString()) != decimal.Zero ? Funcion.RPad(dtPlanillaNReader.GetDecimal(65).ToString(), 7, '0').Replace(",", ".") : "0.00000") + (Excel == true ? Separador : ""));
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 139, 0).ToString(), 9, '0') + (Excel == true ? Separador : ""));
                sbLinea.Append(Funcion.RPad(" ", 2, ' ') + (Excel == true ? Separador : ""));
                sbLinea.Append(Funcion.RPad(" ", 16, ' ') + (Excel == true ? Separador : ""));
                // Column 78 is appended unpadded, and column 83 is padded on the right to 6.
                sbLinea.Append(dtPlanillaNReader.GetString(78) + (Excel == true ? Separador : ""));
                sbLinea.Append(Funcion.RPad((dtPlanillaNReader.GetValue(83)).ToString(), 6, ' ') + (Excel == true ? Separador : ""));

                // If any exception occurs in this block, whatever it had already added to the
                // line is dropped and the catch appends 174 blanks in its place.
                int iLargoAntesRecibo = sbLinea.Length;
                try
                {
                    // Column 84 is written only when it is non-null, not DBNull, not whitespace
                    // and not "0" (case-insensitive). Otherwise a single blank is written.
                    if ((dtPlanillaNReader.GetValue(84) != null && dtPlanillaNReader.GetValue(84) != DBNull.Value && !String.IsNullOrWhiteSpace(dtPlanillaNReader.GetValue(84).ToString())) && String.Compare((dtPlanillaNReader.GetValue(84)).ToString(), "0", true) != 0)
                    {
                        sbLinea.Append(Funcion.LPad((dtPlanillaNReader.GetValue(84)).ToString(), 1, ' ') + (Excel == true ? Separador : ""));
                    }
                    else
                        sbLinea.Append(" " + (Excel == true ? Separador : ""));

                    // A column 84 value of "5" adds "1" in the next field. Any other value leaves
                    // that field blank.
                    if (((dtPlanillaNReader.GetValue(84)).ToString()) == "5")
                        sbLinea.Append("1" + (Excel == true ? Separador : ""));
                    else
                        sbLinea.Append(" " + (Excel == true ? Separador : ""));

                    //ING FINGT
                    EscribirFechaConValidacion(dtPlanillaNReader.GetValue(85).ToString(), sbLinea, Excel, Separador);

                    //RET FRETT
                    EscribirFechaConValidacion(dtPlanillaNReader.GetString(12) == "X" ? dtPlanillaNReader.GetValue(86).ToString() : " ", sbLinea, Excel, Separador);

                    // Five date fields are always passed a blank, and then columns 92 and 93
                    // supply the next two dates. Each call is handed the shared builder along with
                    // Excel and Separador.
                    EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);
                    EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);
                    EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);
                    EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);
                    EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);
                    EscribirFechaConValidacion(dtPlanillaNReader.GetValue(92).ToString(), sbLinea, Excel, Separador);
                    EscribirFechaConValidacion(dtPlanillaNReader.GetValue(93).ToString(), sbLinea, Excel, Separador);
                    // Six more date fields are always passed a blank before the value, day-count
                    // and date fields that close the line.
                    EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);
                    EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);
                    EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);
                    EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);
                    EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);
                    EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);

                    // valor frqc
                    sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetValue(146).ToString(), 9, '0') + (Excel == true ? Separador : ""));

                    // numero de dias frlq
                    sbLinea.Append(Funcion.LPad("0", 3, '0') + (Excel == true ? Separador : ""));

                    // ING frcq
                    EscribirFechaConValidacion("", sbLinea, Excel, Separador);

                    //Traslado x vacancia temporal y Encargos :
                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 176, 0).ToString(), 7, '0') + (Excel == true ? Separador : ""));

                }
                catch (Exception) { sbLinea.Length = iLargoAntesRecibo; sbLinea.Append(Funcion.LPad(" ", 174, ' ') + (Excel == true ? Separador : "")); }

                //Marcar las cadenas con caracteres especiales
                if (bCterEspeciales) sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                //Crear el nodo XML con los datos del empleado
                prcHerramientas.GenerarNodoGuia(dtPlanillaNReader);
                //Escribir la linea
                posicion = prcHerramientas.EscribirLinea(sbLinea, true, false, posicion);
            }
        }
    }
}
