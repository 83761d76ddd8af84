/*
 * Builds one detail record for the current row of a payroll reader and writes it out, but only
 * when column 21 holds "X" or column 26 is positive. The line is assembled in the shared sbLinea
 * buffer, starting with the record type "02" and a five-digit sequence taken from the shared dFila
 * counter, followed by padded columns, computed totals, rate fields and a block of dates. With
 * Excel set, Separador follows every field, including the last; otherwise the fields simply run
 * together in fixed width. The finished line goes to prcHerramientas for optional character
 * replacement, guide-node generation and writing, and the returned position is stored back in
 * posicion.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.CL.Modelo;

namespace EvbeLio.Rpt.CL
{
    public partial class FiaArchivoV3 : BaseBD, IArchivosPLanos
    {
        #region "PlanillaNLineaIncapacidad"
        /// <summary>
        /// Reads every value from the row the reader is already on, so the caller must advance the
        /// reader before each call; rows that fail the opening test change no shared state.
        /// </summary>
        private void PlanillaNLineaIncapacidad(IDataReader dtPlanillaNReader, bool Excel = false, string Separador = "")
        {
            // Column 26 goes through decimal.Parse after Nvl, so a null counts as 0 and a
            // non-numeric value throws before anything is written; for example "X" with 0 passes,
            // and a blank flag with 3 also passes.
            if (dtPlanillaNReader.GetString(21) == "X" || decimal.Parse(Funcion.Nvl(dtPlanillaNReader, 26, 0).ToString()) > 0)
            {
                // dFila is advanced only for rows that produce a line, so sequences stay gap-free
                // across the written records; a row with 41 earlier lines gets sequence "00042".
                dFila++;
                dSecuencia = dFila;
                // Registers the employee id from column 2 together with the column 118 amount,
                // which is also written further on; a null amount is passed as 0.
                AgregarEmpleadoValor(dtPlanillaNReader.GetString(2), dtPlanillaNReader.IsDBNull(118) ? 0 : Convert.ToDecimal(dtPlanillaNReader.GetValue(118)));
                // The buffer is shared, so it must be emptied before each record or the previous
                // line's text would lead this one.
                sbLinea.Clear();
                sbLinea.Append("02" + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(dSecuencia.ToString(), 5, '0') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 1, " ").ToString(), 2, ' ') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.RPad(dtPlanillaNReader.GetString(2), 16, ' ') + (Excel ? Separador : ""));
                // Column 3 is read with GetDecimal, so unlike its neighbours it has no null
                // default and must hold a number.
                sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetDecimal(3).ToString(), 2, '0') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 4, 0).ToString(), 2, '0') + (Excel ? Separador : ""));
                sbLinea.Append(dtPlanillaNReader.GetString(5) + (Excel ? Separador : ""));
                //jornada ordinaria reducida mayor S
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
                // The text columns are trimmed before right-padding so stored trailing spaces do
                // not push the field past its width.
                sbLinea.Append(Funcion.RPad(dtPlanillaNReader.GetString(7).Trim(), 20, ' ') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.RPad(Funcion.Nvl(dtPlanillaNReader, 8, ' ').ToString().Trim(), 30, ' ') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.RPad(dtPlanillaNReader.GetString(9).Trim(), 20, ' ') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.RPad(Funcion.Nvl(dtPlanillaNReader, 10, ' ').ToString().Trim(), 30, ' ') + (Excel ? Separador : ""));
                // Single blanks fill flag positions this record does not use; only columns 18 and
                // 21 are taken from the row, and column 21 repeats the flag tested at the top.
                sbLinea.Append(' ' + (Excel ? Separador : ""));
                sbLinea.Append(' ' + (Excel ? Separador : ""));
                sbLinea.Append(' ' + (Excel ? Separador : ""));
                sbLinea.Append(' ' + (Excel ? Separador : ""));
                sbLinea.Append(' ' + (Excel ? Separador : ""));
                sbLinea.Append(' ' + (Excel ? Separador : ""));
                sbLinea.Append(' ' + (Excel ? Separador : ""));
                sbLinea.Append(dtPlanillaNReader.GetString(18) + (Excel ? Separador : ""));
                sbLinea.Append(' ' + (Excel ? Separador : ""));
                sbLinea.Append(' ' + (Excel ? Separador : ""));
                sbLinea.Append(dtPlanillaNReader.GetString(21) + (Excel ? Separador : ""));
                sbLinea.Append(' ' + (Excel ? Separador : ""));
                sbLinea.Append(' ' + (Excel ? Separador : ""));
                sbLinea.Append(' ' + (Excel ? Separador : ""));
                sbLinea.Append(' ' + (Excel ? Separador : ""));
                // Column 26, the second value in the opening test, appears here zero-padded to two
                // digits, with null written as "00".
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 26, 0).ToString(), 2, '0') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.RPad(Funcion.Nvl(dtPlanillaNReader, 27, ' ').ToString(), 6, ' ') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.RPad(Funcion.Nvl(dtPlanillaNReader, 28, ' ').ToString(), 6, ' ') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.RPad(Funcion.Nvl(dtPlanillaNReader, 29, ' ').ToString(), 6, ' ') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.RPad(Funcion.Nvl(dtPlanillaNReader, 30, ' ').ToString(), 6, ' ') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.RPad(Funcion.Nvl(dtPlanillaNReader, 31, ' ').ToString(), 6, ' ') + (Excel ? Separador : ""));
                // Column 115 fills four consecutive two-digit fields; the first and last always
                // copy it.
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 115, 0).ToString(), 2, '0') + (Excel ? Separador : ""));
                // With bReportarDiasESPARL set, the two middle fields also copy column 115, so all
                // four hold the same value.
                if (bReportarDiasESPARL)
                {
                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 115, 0).ToString(), 2, '0') + (Excel ? Separador : ""));
                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 115, 0).ToString(), 2, '0') + (Excel ? Separador : ""));
                }
                else
                {

                    // In this mode a teaching employee gets "00" in both middle fields. Column 2
                    // text that is not numeric is taken as not a teacher.
                    sbLinea.Append(Funcion.LPad(EsDocenteIdentificacionPlanilla(dtPlanillaNReader.GetString(2)) ? "00" : Funcion.Nvl(dtPlanillaNReader, 115, 0).ToString(), 2, '0') + (Excel ? Separador : ""));
                    sbLinea.Append(Funcion.LPad(EsDocenteIdentificacionPlanilla(dtPlanillaNReader.GetString(2)) ? "00" : Funcion.Nvl(dtPlanillaNReader, 115, 0).ToString(), 2, '0') + (Excel ? Separador : ""));
                }
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 115, 0).ToString(), 2, '0') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetDecimal(36).ToString(), 9, '0') + (Excel ? Separador : ""));
                sbLinea.Append(dtPlanillaNReader.GetString(37) + (Excel ? Separador : ""));
                // iDebugError is moved through stage numbers 11 to 20 as the line is built, so
                // after an exception it still holds the last stage reached.
                iDebugError = 11;
                #region devengados 
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 117, 0).ToString(), 9, '0') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 116, 0).ToString(), 9, '0') + (Excel ? Separador : ""));
                iDebugError = 12;
                // The column 143 amount is written only when column 128 is positive; with column
                // 128 null, 0 or negative the field is "000000000".
                sbLinea.Append(Funcion.LPad(decimal.Parse(Funcion.Nvl(dtPlanillaNReader, 128, 0).ToString()) <= 0 ? "0" : dtPlanillaNReader.GetDecimal(143).ToString(), 9, '0') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 118, 0).ToString(), 9, '0') + (Excel ? Separador : ""));
                // Rates are right-padded with zeros to seven characters and any comma becomes a
                // dot, so 0.04 gives "0.04000" under a dot or comma decimal culture; a zero rate
                // is written as the fixed text "0.00000".
                sbLinea.Append((dtPlanillaNReader.GetDecimal(42) != 0 ? Funcion.RPad(dtPlanillaNReader.GetDecimal(42).ToString(), 7, '0').Replace(",", ".") : "0.00000") + (Excel ? Separador : ""));
                iDebugError = 13;
                // The two columns are added before padding, so for 100 and 50 the field holds
                // "000000150"; a null in either counts as 0.
                decimal AuxTransTot = decimal.Parse(Funcion.Nvl(dtPlanillaNReader, 121, 0).ToString()) + decimal.Parse(Funcion.Nvl(dtPlanillaNReader, 122, 0).ToString());
                sbLinea.Append(Funcion.LPad(AuxTransTot.ToString(), 9, '0') + (Excel ? Separador : ""));
                iDebugError = 14;
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 44, 0).ToString(), 9, '0') + (Excel ? Separador : ""));
                iDebugError = 15;
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 45, 0).ToString(), 9, '0') + (Excel ? Separador : ""));
                iDebugError = 16;
                // Adds the sum above to columns 44 and 45 that were just written; with 150, 20 and
                // 30 the field becomes "000000200".
                decimal TotHorasExtrasyDRecargos = AuxTransTot + decimal.Parse(Funcion.Nvl(dtPlanillaNReader, 44, 0).ToString()) + decimal.Parse(Funcion.Nvl(dtPlanillaNReader, 45, 0).ToString());
                sbLinea.Append(Funcion.LPad(TotHorasExtrasyDRecargos.ToString(), 9, '0') + (Excel ? Separador : ""));
                //bonificacion constitutiva de salario
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 149, 0).ToString(), 9, '0') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 150, 0).ToString(), 9, '0') + (Excel ? Separador : ""));
                iDebugError = 17;
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 48, 0).ToString(), 9, '0') + (Excel ? Separador : ""));
                sbLinea.Append((dtPlanillaNReader.GetDecimal(49) != 0 ? Funcion.RPad(dtPlanillaNReader.GetDecimal(49).ToString(), 7, '0').Replace(",", ".") : "0.00000") + (Excel ? Separador : ""));
                iDebugError = 18;
                // Columns 119 and 120 are summed the same way, with nulls as 0, before padding to
                // nine digits.
                decimal TotViaticos = decimal.Parse(Funcion.Nvl(dtPlanillaNReader, 119, 0).ToString()) + decimal.Parse(Funcion.Nvl(dtPlanillaNReader, 120, 0).ToString());
                sbLinea.Append(Funcion.LPad(TotViaticos.ToString(), 9, '0') + (Excel ? Separador : ""));
                iDebugError = 19;
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 51, 0).ToString(), 9, '0') + (Excel ? Separador : ""));
                //valor total pago en dinero parte mayor 
                sbLinea.Append(Funcion.RPad(" ", 15, ' ') + (Excel ? Separador : ""));
                //valor total pago en dinero parte decimal
                sbLinea.Append(Funcion.LPad("0", 9, '0') + (Excel ? Separador : ""));
                //valor total pago en especie numero de caracteres del objeto
                sbLinea.Append(Funcion.RPad(" ", 15, ' ') + (Excel ? Separador : ""));
                //valor total pago en especie
                sbLinea.Append(Funcion.LPad("0", 9, '0') + (Excel ? Separador : ""));
                //factor deduccion salud %
                sbLinea.Append("0.0000000" + (Excel ? Separador : ""));
                //deduccion salud
                sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetDecimal(55).ToString(), 9, '0') + (Excel ? Separador : ""));
                //pension de jubilacion de confianza
                sbLinea.Append(Funcion.LPad("0", 9, '0') + (Excel ? Separador : ""));
                //factor de pension voluntaria
                if (dtPlanillaNReader.GetDecimal(123) > 0)
                    sbLinea.Append((dtPlanillaNReader.GetDecimal(57) != 0 ? Funcion.RPad(dtPlanillaNReader.GetDecimal(57).ToString(), 7, '0').Replace(",", ".") : "0.00000") + (Excel ? Separador : ""));
                else
                    sbLinea.Append("0.00000" + (Excel ? Separador : ""));
                //pension voluntaria
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 123, 0).ToString(), 9, '0') + (Excel ? Separador : ""));
                //factor de retencion
                if (dtPlanillaNReader.GetDecimal(124) > 0)
                    sbLinea.Append((dtPlanillaNReader.GetDecimal(59) != 0 ? Funcion.RPad(dtPlanillaNReader.GetDecimal(59).ToString(), 7, '0').Replace(",", ".") : "0.00000") + (Excel ? Separador : ""));
                else
                    sbLinea.Append("0.00000" + (Excel ? Separador : ""));
                //retencion fuente
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 124, 0).ToString(), 9, '0') + (Excel ? Separador : ""));
                //factor de ahorro Fomentopara la contruccion
                if (dtPlanillaNReader.GetDecimal(127) > 0)
                    sbLinea.Append((dtPlanillaNReader.GetDecimal(61) != 0 ? Funcion.RPad(dtPlanillaNReader.GetDecimal(61).ToString(), 7, '0').Replace(",", ".") : "0.00000") + (Excel ? Separador : ""));
                else
                    sbLinea.Append("0.00000" + (Excel ? Separador : ""));
                //Fomento para la contruccion ahorro
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 127, 0).ToString(), 9, '0') + (Excel ? Separador : ""));
                //factor de afc
                if (dtPlanillaNReader.GetDecimal(125) > 0)
                    sbLinea.Append((dtPlanillaNReader.GetDecimal(63) != 0 ? Funcion.RPad(dtPlanillaNReader.GetDecimal(63).ToString(), 7, '0').Replace(",", ".") : "0.00000") + (Excel ? Separador : ""));
                else
                    sbLinea.Append("0.00000" + (Excel ? Separador : ""));
                //afc
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 125, 0).ToString(), 9, '0') + (Excel ? Separador : ""));
                // Unlike the rates before it, the cooperative amount and rate go through Nvl, so a
                // null there reads as zero instead of failing in GetDecimal.
                iDebugError = 20;
                //factor de cooperativa
                if (decimal.Parse(Funcion.Nvl(dtPlanillaNReader, 126, 0).ToString()) > 0)
                    sbLinea.Append((decimal.Parse(Funcion.Nvl(dtPlanillaNReader, 65, 0).ToString()) != 0 ? Funcion.RPad(dtPlanillaNReader.GetDecimal(65).ToString(), 7, '0').Replace(",", ".") : "0.00000") + (Excel ? Separador : ""));
                else
                    sbLinea.Append("0.00000" + (Excel ? Separador : ""));
                //cooperativa
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 126, 0).ToString(), 9, '0') + (Excel ? Separador : ""));
                //descripcion de cooperativa
                sbLinea.Append(Funcion.RPad(" ", 2, ' ') + (Excel ? Separador : ""));
                //descripcion otras deducciones
                sbLinea.Append(Funcion.RPad(" ", 16, ' ') + (Excel ? Separador : ""));
                //otras deducciones
                sbLinea.Append(dtPlanillaNReader.GetString(78) + (Excel ? Separador : ""));
                //pension obligatoria
                sbLinea.Append(Funcion.RPad(dtPlanillaNReader.GetValue(83).ToString(), 6, ' ') + (Excel ? Separador : ""));
                // When a field in this block throws, whatever it already appended is dropped and
                // the 174 blanks from the catch take its place.
                int iLargoAntesRecibo = sbLinea.Length;
                // The date and savings fields that follow sit inside this try, so a bad value here
                // blanks the block instead of stopping the file.
                try
                {
                    // Null, DBNull, whitespace or the text "0" in column 84 all produce a single
                    // blank; any other value is written as stored.
                    if (dtPlanillaNReader.GetValue(84) == null || dtPlanillaNReader.GetValue(84) == System.DBNull.Value || string.IsNullOrWhiteSpace(dtPlanillaNReader.GetValue(84).ToString()) || string.Compare(dtPlanillaNReader.GetValue(84).ToString(), "0", true) == 0)
                        sbLinea.Append(" " + (Excel ? Separador : ""));
                    else
                        sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetValue(84).ToString(), 1, ' ') + (Excel ? Separador : ""));
                    //inclusion incapacidad
                    sbLinea.Append((dtPlanillaNReader.GetValue(84).ToString() == "5" ? "1" : " ") + (Excel ? Separador : ""));

                    // Each call writes one date field through the same validation, and blank or
                    // empty input is passed where a date position is unused.
                    EscribirFechaConValidacion(dtPlanillaNReader.GetValue(85).ToString(), sbLinea, Excel, Separador);
                    // The column 86 date is used only when column 12 is "X"; otherwise a blank
                    // goes through the same date writer.
                    EscribirFechaConValidacion(dtPlanillaNReader.GetString(12) == "X" ? dtPlanillaNReader.GetValue(86).ToString() : ' '.ToString(), sbLinea, Excel, Separador);
                    EscribirFechaConValidacion(' '.ToString(), sbLinea, Excel, Separador);
                    EscribirFechaConValidacion(' '.ToString(), sbLinea, Excel, Separador);
                    EscribirFechaConValidacion(' '.ToString(), sbLinea, Excel, Separador);
                    EscribirFechaConValidacion(dtPlanillaNReader.GetValue(90).ToString(), sbLinea, Excel, Separador);
                    EscribirFechaConValidacion(dtPlanillaNReader.GetValue(91).ToString(), sbLinea, Excel, Separador);
                    EscribirFechaConValidacion(' '.ToString(), sbLinea, Excel, Separador);
                    EscribirFechaConValidacion(' '.ToString(), sbLinea, Excel, Separador);
                    EscribirFechaConValidacion(' '.ToString(), sbLinea, Excel, Separador);
                    EscribirFechaConValidacion(' '.ToString(), sbLinea, Excel, Separador);
                    EscribirFechaConValidacion(' '.ToString(), sbLinea, Excel, Separador);
                    EscribirFechaConValidacion(' '.ToString(), sbLinea, Excel, Separador);
                    EscribirFechaConValidacion(dtPlanillaNReader.GetValue(98).ToString(), sbLinea, Excel, Separador);
                    EscribirFechaConValidacion(dtPlanillaNReader.GetValue(99).ToString(), sbLinea, Excel, Separador);
                    //ley aeron o fondo eolico ahorro eolico - aeronautico
                    sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetValue(145).ToString(), 9, '0') + (Excel ? Separador : ""));
                    //meses de ahorro aeronautico
                    sbLinea.Append(Funcion.LPad("0", 3, '0') + (Excel ? Separador : ""));
                    EscribirFechaConValidacion("", sbLinea, Excel, Separador);
                    // Column 176 is zero-padded to seven digits, with null written as "0000000".
                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 176, 0).ToString(), 7, '0') + (Excel ? Separador : ""));
                }
                catch (Exception)
                {
                    // Cutting back to the saved length removes any fields written before the
                    // failure, so a line never holds a partial block followed by the blank fill.
                    sbLinea.Length = iLargoAntesRecibo;
                    sbLinea.Append(Funcion.LPad(" ", 174, ' ') + (Excel ? Separador : ""));
                }
                #endregion
                // ReemplazarCaracteresEspeciales returns the buffer to use, which is assigned back
                // to sbLinea, and this runs only when bCterEspeciales is set.
                if (bCterEspeciales)
                    sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                // The guide node is built from the same reader row, so the reader must not be
                // advanced until this call has finished.
                prcHerramientas.GenerarNodoGuia(dtPlanillaNReader);
                // EscribirLinea takes the current posicion and returns the next one, which is kept
                // for the next record's write.
                posicion = prcHerramientas.EscribirLinea(sbLinea, true, false, posicion);
            }
        }
        #endregion

    }
}
