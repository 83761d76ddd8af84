#region <<< Using >>>

using DocumentFormat.OpenXml.Drawing;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System;
using System.Data;
using System.Linq;
using System.Text;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;
using System.Security.Cryptography;
using SpreadsheetLight;
using DocumentFormat.OpenXml.Drawing.Charts;
using Newtonsoft.Json;
using DocumentFormat.OpenXml.VariantTypes;
using System.Xml.Linq;
using EvbeLio.CL.Modelo;

#endregion <<< Using >>>

namespace EvbeLio.Rpt.CL
{
    public partial class FiaArchivoV3 : BaseBD, IArchivosPLanos
    {
        #region <<< Metodos >>>

        /// <summary>
        /// Writes one detail record for a row whose column 23 is "X". Other rows write nothing, do
        /// not advance the sequence and are not added to the totals. In spreadsheet mode every
        /// field, including the last, is followed by Separador. In fixed-width mode the field
        /// widths alone delimit the record.
        /// </summary>
        void PlanillaNLineaVac(IDataReader dtPlanillaNReader, bool Excel = false, string Separador = "")
        {
            // Because of this guard, the "Indicador Empleado Destacado" field written further down
            // is always "X".
            if (dtPlanillaNReader.GetString(23) == "X")
            {
                    // The counter is incremented before use, so the first detail record gets
                    // sequence 00001. Only rows that pass the guard are counted.
                    dFila++;
                    dSecuencia = dFila;
                    // Agregar el empleado y su valor a la lista
                    AgregarEmpleadoValor(dtPlanillaNReader.GetString(2), dtPlanillaNReader.IsDBNull(105) ? 0 : Convert.ToDecimal(dtPlanillaNReader.GetValue(105)));
                    // sbLinea is shared across calls and must start empty for each record.
                    sbLinea.Clear();
                    sbLinea.Append("02" + (Excel ? Separador : ""));                                                                            // Código Registro Detalle (Dos posiciones Obligatorio)
                    sbLinea.Append(Funcion.LPad(dSecuencia.ToString(), 5, '0') + (Excel ? Separador : ""));                                     // Secuencia Registro Detalle en el archivo  (Cinco posiciones Obligatorio)                                        
                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 1, ' ').ToString(), 2, ' ') + (Excel ? Separador : ""));         // Tipo Documento de Identidad Empleado Valores : RT- RUT, RC- Cédula de Identidad, CO- Código Empleados, DN- Documento Nacional de Identidad, DE- Documento de Identidad Extranjero. (Dos posiciones Obligatorio)                       
                    sbLinea.Append(Funcion.RPad(dtPlanillaNReader.GetString(2), 16, ' ') + (Excel ? Separador : ""));                           // Número Documento de Identidad (Dieciseis posiciones, Obligatorio)
                    sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetDecimal(3).ToString(), 2, '0') + (Excel ? Separador : ""));                // Sucursal Origen del Pago     *** Obligatorio*   Primero viene la sucursal donde se genera el pago. Default: 1 (1: Casa Matriz, 2: Norte, 3: Centro, 4: Sur)
                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 4, 0).ToString(), 2, '0') + (Excel ? Separador : ""));            // Sucursal Destino del Pago    ***Obligatorio***  Ahora la sucursal donde el cliente lo retirará. Default: 1 (1: Casa Matriz, 2: Norte, 3: Centro, 4: Sur)
                    sbLinea.Append(dtPlanillaNReader.GetString(5) + (Excel ? Separador : ""));                                                  //  Forma de Pago  4. (Opcional) Tipo de Pago –pág. 32D(F)   Valor numérico de acuerdo con lo detallado a continuación:   1: Cuenta de Ahorro  2: Cuenta Corriente 3: Vista 4: Cheque a la orden   5: Efectivo
                    // Both branches write the same widths, a 1-character indicator and a
                    // 5-character account. This keeps every later field at the same position. With
                    // "S", the account is left blank and column 6 is ignored.
                    if (dtPlanillaNReader.GetString(155) == "S")
                    {
                        sbLinea.Append("X" + (Excel ? Separador : ""));                                                                         // Indicador de que el Empleado tiene en Recursos            
                        sbLinea.Append(Funcion.LPad(" ", 5, ' ') + (Excel ? Separador : ""));                                                   // Cuenta Corriente de Destino, correspondiente al Número de Cuenta Cte. asociado al Registro del Pago. (Cinco posiciones opcional)
                    }
                    else
                    {
                        sbLinea.Append(" " + (Excel ? Separador : ""));                                                                         // Indicador de que el Empleado tiene en Recursos            
                        sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 6, 0).ToString(), 5, '0') + (Excel ? Separador : ""));       // Cuenta Corriente de Destino, correspondiente al Número de Cuenta Cte. asociado al Registro del Pago. (Cinco posiciones opcional)
                    }
                    sbLinea.Append(Funcion.RPad(dtPlanillaNReader.GetString(7).Trim(), 20, ' ') + (Excel ? Separador : ""));                    // Apellido Paterno (veinte posiciones Obligatorio)
                    sbLinea.Append(Funcion.RPad(Funcion.Nvl(dtPlanillaNReader, 8, ' ').ToString().Trim(), 30, ' ') + (Excel ? Separador : "")); // Apellido Materno  (Treinta posiciones Obligatorio)
                    sbLinea.Append(Funcion.RPad(dtPlanillaNReader.GetString(9).Trim(), 20, ' ') + (Excel ? Separador : ""));                    // Nombre del Empleado  (veinte posiciones Obligatorio)
                    sbLinea.Append(Funcion.RPad(Funcion.Nvl(dtPlanillaNReader, 10, ' ').ToString().Trim(), 30, ' ') + (Excel ? Separador : "")); // Segundo Nombre del Empleado (Treinta posiciones Obligatorio)
                    sbLinea.Append(" " + (Excel ? Separador : ""));                                                                             // Género del Empleado (Opcional) Valores: M: Masculino F: Femenino
                    sbLinea.Append(" " + (Excel ? Separador : ""));                                                                             // Tipo Dirección Particular (Opcional). Valores: C:Casa A: Apartamento P: Parcela   (Excepto Avenida, Calle y Pasaje)
                    sbLinea.Append(" " + (Excel ? Separador : ""));                                                                             // Calle, Nº Depto, Villa (Opcional) Valores: T(Toda la dirección está en el campo en orden Calle Número Villa)  en otro caso, sólo la calle.
                    sbLinea.Append(" " + (Excel ? Separador : ""));                                                                             // Número Dirección Particular (Opcional)
                    sbLinea.Append(" " + (Excel ? Separador : ""));                                                                             // Comuna Dirección Particular (Opcional)
                    sbLinea.Append(" " + (Excel ? Separador : ""));                                                                             // Ciudad Dirección Particular (Opcional)
                    sbLinea.Append(" " + (Excel ? Separador : ""));                                                                             // Sucursal preferente cliente (Cero: sin preferencia, 1:Casa Matriz, 2:Zona Norte, 3:Zona Centro, 4:Zona Sur)
                    sbLinea.Append(dtPlanillaNReader.GetString(18) + (Excel ? Separador : ""));                                                 // Tipo de Renta  Cuando la Forma de Pago corresponde a Cuenta corriente(valor 2) o Vista (Valor 3) debe ser : P – Pensión                                                                        
                    sbLinea.Append(" " + (Excel ? Separador : ""));                                                                             // Indicador de Impresión de Cheque con 'Nombre' y 'Apellido Paterno'. E-APE-NOM, S-SI Blanco-No imprime
                    sbLinea.Append(" " + (Excel ? Separador : ""));                                                                             // Indicador de Impresión de Cheque con 'Nombre y 'Apellido' Paterno y Materno, E-APE-NOM, S-SI Blanco-No imprime
                    sbLinea.Append(" " + (Excel ? Separador : ""));                                                                             // Indicador de Impresión de Cheque con Segundo Nombre, E-APE-NOM, S-SI Blanco-No imprime
                    sbLinea.Append(" " + (Excel ? Separador : ""));                                                                             // Indicador de Impresión de Cheque RUT de Empleado, E-APE-NOM, S-SI Blanco-No imprime
                    sbLinea.Append(dtPlanillaNReader.GetString(23) + (Excel ? Separador : ""));                                                 // Indicador Empleado Destacado
                    sbLinea.Append(" " + (Excel ? Separador : ""));                                                                             // Fecha Vencimiento. (Día)
                    sbLinea.Append(" " + (Excel ? Separador : ""));                                                                             // Fecha Vencimiento. (Dias)
                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 26, 0).ToString(), 2, '0') + (Excel ? Separador : ""));         // Código Moneda de Cálculo del Pago (Obligatorio). Ej: 1: Pesos 2: Dólar USA 3: Dólar Canadiense 4: Dólar Australiano 5: Yen 6: Lira 7: Peseta 8: Real 9: Euros
                    sbLinea.Append(Funcion.RPad(Funcion.Nvl(dtPlanillaNReader, 27, ' ').ToString(), 6, ' ') + (Excel ? Separador : ""));        // Código Banco de la Cuenta Cte. (Código del Banco Itaú 9 en blanco) 
                    sbLinea.Append(Funcion.RPad(Funcion.Nvl(dtPlanillaNReader, 28, ' ').ToString(), 6, ' ') + (Excel ? Separador : ""));        // Código Banco de Recaudación (Excel ? Separador : "");  Ej: 0001 – Banco Estado   
                    sbLinea.Append(Funcion.RPad(Funcion.Nvl(dtPlanillaNReader, 29, ' ').ToString(), 6, ' ') + (Excel ? Separador : ""));        // 0009 – Banco Itaú    0016 – Banco Crédito  y blanco -No especificado
                    sbLinea.Append(Funcion.RPad(Funcion.Nvl(dtPlanillaNReader, 30, ' ').ToString(), 6, ' ') + (Excel ? Separador : ""));        // 0504 – Banco BICE     1056 – Banco Security     1624 BBVA
                    sbLinea.Append(Funcion.RPad(Funcion.Nvl(dtPlanillaNReader, 31, ' ').ToString(), 6, ' ') + (Excel ? Separador : ""));        // 2097 – HSBC          2088 - Nuevo Itaú-Corpbanca  16 Scotiabank Azul, 17 Tarjeta de Crédito BanChile Elite
                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 102, 0).ToString(), 2, '0') + (Excel ? Separador : ""));         // Total Días Trabajados
                    // When bReportarDiasESPARL is false, rows for which EsDocente is true (a
                    // non-numeric column 2 is taken as not EsDocente) report "00" paid days.
                    // Otherwise column 102 is used.
                    sbLinea.Append(Funcion.LPad((bReportarDiasESPARL ? Funcion.Nvl(dtPlanillaNReader, 102, 0).ToString() : EsDocenteIdentificacionPlanilla(dtPlanillaNReader.GetString(2)) ? "00" : Funcion.Nvl(dtPlanillaNReader, 102, 0).ToString()), 2, '0') + (Excel ? Separador : ""));         // Total Días Pagados
                    // Uses the same rule as "Total Días Pagados", so the two fields always hold
                    // the same value.
                    sbLinea.Append(Funcion.LPad((bReportarDiasESPARL ? Funcion.Nvl(dtPlanillaNReader, 102, 0).ToString() : EsDocenteIdentificacionPlanilla(dtPlanillaNReader.GetString(2)) ? "00" : Funcion.Nvl(dtPlanillaNReader, 102, 0).ToString()), 2, '0') + (Excel ? Separador : ""));         // Total Días Pagados sin Colación ni Factor 
                    // All four day fields come from column 102. Changing that column changes
                    // worked, paid and IAS days together.
                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 102, 0).ToString(), 2, '0') + (Excel ? Separador : ""));         // Total de Días IAS *** Obligatorio*     Validación: No debe ser mayor a “30”.
                    sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetDecimal(36).ToString(), 9, '0') + (Excel ? Separador : ""));               // Haber Imponible. Debe ser mayor o igual a cero.                    
                    sbLinea.Append(dtPlanillaNReader.GetString(37) + (Excel ? Separador : ""));                                                 // Signo Haber Imponible
                    // Records the last step reached before the next group of fields. The values
                    // rise from 31 to 40 in the order the fields are written.
                    iDebugError = 31;
                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 104, 0).ToString(), 9, '0') + (Excel ? Separador : ""));        // Total Haberes No Imponibles
                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 103, 0).ToString(), 9, '0') + (Excel ? Separador : ""));        // Total Haberes. 
                    iDebugError = 32;
                    // The taxable amount is forced to "0" when column 102 is zero, negative or
                    // null. Only otherwise is column 141 used.
                    sbLinea.Append(Funcion.LPad(decimal.Parse(Funcion.Nvl(dtPlanillaNReader, 102, 0).ToString()) <= 0 ? "0" : dtPlanillaNReader.GetDecimal(141).ToString(), 9, '0') + (Excel ? Separador : ""));  // Remuneración afecta a impuesto
                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 105, 0).ToString(), 9, '0') + (Excel ? Separador : ""));        // Total Haber a Pagar
                    // A non-zero rate is right-padded with zeros to 7 characters, and any decimal
                    // comma becomes a dot. For example, 0.5 gives "0.50000" and 1.25 gives
                    // "1.25000". A zero rate is written as the literal "0.00000". The same pattern
                    // is used for the rate fields below.
                    sbLinea.Append((dtPlanillaNReader.GetDecimal(42) != 0 ? Funcion.RPad(dtPlanillaNReader.GetDecimal(42).ToString(), 7, '0').Replace(",", ".") : "0.00000") + (Excel ? Separador : "")); // Factor de Reajuste mes en curso
                    iDebugError = 33;
                    // Columns 108 and 109 are added, with nulls read as 0. For example, 1200 + 300
                    // = 1500, written as "000001500".
                    decimal dFactorReajMesAnt = decimal.Parse(Funcion.Nvl(dtPlanillaNReader, 108, 0).ToString())
                                               + decimal.Parse(Funcion.Nvl(dtPlanillaNReader, 109, 0).ToString());
                    sbLinea.Append(Funcion.LPad(dFactorReajMesAnt.ToString(), 9, '0') + (Excel ? Separador : ""));                              // Reajustes Mes Anterior. Tiene que venir informado
                    sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetDecimal(44).ToString(), 9, '0') + (Excel ? Separador : ""));               // Reajustes Mes Anterior No Imponibles-Tiene que venir informado
                    sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetDecimal(45).ToString(), 9, '0') + (Excel ? Separador : ""));               // Reajustes No Imponibles- Tiene que venir informado
                    iDebugError = 34;
                    // Total adjustments are the previous-month sum plus columns 44 and 45. For
                    // example, 1500 + 200 + 100 = 1800. Columns 44 and 45 are also written on
                    // their own just above, read there with GetDecimal.
                    decimal dFactorReajNoImp = dFactorReajMesAnt + decimal.Parse(Funcion.Nvl(dtPlanillaNReader, 44, 0).ToString())
                                               + decimal.Parse(Funcion.Nvl(dtPlanillaNReader, 45, 0).ToString());
                    sbLinea.Append(Funcion.LPad(dFactorReajNoImp.ToString(), 9, '0') + (Excel ? Separador : ""));                               // Total Reajustes
                    iDebugError = 35;
                    sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetDecimal(147).ToString(), 9, '0') + (Excel ? Separador : ""));               // Imponible Mes Anterior
                    iDebugError = 36;
                    sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetDecimal(148).ToString(), 9, '0') + (Excel ? Separador : ""));               // No Imponible Mes Anterior
                    iDebugError = 37;
                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 48, 0).ToString(), 9, '0') + (Excel ? Separador : ""));          // Total Empresa. Debe venir informado.
                    sbLinea.Append((dtPlanillaNReader.GetDecimal(49) != 0 ? Funcion.RPad(dtPlanillaNReader.GetDecimal(49).ToString(), 7, '0').Replace(",", ".") : "0.00000") + (Excel ? Separador : "")); //  Factor de Reajuste Mes en Curso
                    iDebugError = 38;
                    // Adds columns 106 and 107, with nulls read as 0, in the same way as the
                    // earnings adjustments.
                    decimal dFactorReajDescMesAnt = decimal.Parse(Funcion.Nvl(dtPlanillaNReader, 106, 0).ToString()) 
                                               + decimal.Parse(Funcion.Nvl(dtPlanillaNReader, 107, 0).ToString());
                    sbLinea.Append(Funcion.LPad(dFactorReajDescMesAnt.ToString(), 9, '0') + (Excel ? Separador : ""));                          // Reajustes Mes Anterior. Tiene que venir informado
                    iDebugError = 39;
                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 51, 0).ToString(), 9, '0') + (Excel ? Separador : ""));          // Descuentos Mes Anterior Tiene que venir informado
                    sbLinea.Append(Funcion.RPad(" ", 15, ' ') + (Excel ? Separador : ""));                                                      // Glosa Descuento 1
                    sbLinea.Append(Funcion.LPad("0", 9, '0') + (Excel ? Separador : ""));                                                       // Monto Descuento 1       Valor del Descuento 1.
                    sbLinea.Append(Funcion.RPad(" ", 15, ' ') + (Excel ? Separador : ""));                                                      // Glosa Descuento 2
                    sbLinea.Append(Funcion.LPad("0", 9, '0') + (Excel ? Separador : ""));                                                       // Monto Descuento 2
                    // This rate uses width 9 and the zero literal "0.0000000", unlike the
                    // 7-character rates around it.
                    sbLinea.Append((dtPlanillaNReader.GetDecimal(54) != 0 ? Funcion.RPad(dtPlanillaNReader.GetDecimal(54).ToString(), 9, '0').Replace(",", ".") : "0.0000000") + (Excel ? Separador : "")); // Tasa Factor Menor Extensión Jornada Laboral
                    sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetDecimal(55).ToString(), 9, '0') + (Excel ? Separador : ""));               // Monto Descuento Factor Menor Extensión Jornada Laboral
                    sbLinea.Append(Funcion.LPad("0", 9, '0') + (Excel ? Separador : ""));                                                       // Monto Base Cálculo Calculo Tasa Factor Menor Extensión Jornada Laboral
                    sbLinea.Append((dtPlanillaNReader.GetDecimal(57) != 0 ? Funcion.RPad(dtPlanillaNReader.GetDecimal(57).ToString(), 7, '0').Replace(",", ".") : "0.00000") + (Excel ? Separador : "")); // Tasa de Descuento Ausencias y Atrasos
                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 110, 0).ToString(), 9, '0') + (Excel ? Separador : ""));                          // Monto Base Cálculo Calculo Ausencias y Atrasos
                    sbLinea.Append((dtPlanillaNReader.GetDecimal(59) != 0 ? Funcion.RPad(dtPlanillaNReader.GetDecimal(59).ToString(), 7, '0').Replace(",", ".") : "0.00000") + (Excel ? Separador : "")); // Tasa de Descuento Horas Extras
                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 111, 0).ToString(), 9, '0') + (Excel ? Separador : ""));         // Monto Base Cálculo Descuento Horas Extra
                    sbLinea.Append((dtPlanillaNReader.GetDecimal(61) != 0 ? Funcion.RPad(dtPlanillaNReader.GetDecimal(61).ToString(), 7, '0').Replace(",", ".") : "0.00000") + (Excel ? Separador : "")); // Tasa Descuento DT Artículo 25
                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 114, 0).ToString(), 9, '0') + (Excel ? Separador : ""));        // Monto Base Cálculo Calculo Articulo 25
                    sbLinea.Append((dtPlanillaNReader.GetDecimal(63) != 0 ? Funcion.RPad(dtPlanillaNReader.GetDecimal(63).ToString(), 7, '0').Replace(",", ".") : "0.00000") + (Excel ? Separador : "")); // Tasa de Descuento DT Inciso 6° Art 22
                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 112, 0).ToString(), 9, '0') + (Excel ? Separador : ""));        // Monto Base Cálculo Calculo Articulo 25 Inciso 6° DT
                    iDebugError = 40;
                    // Here column 65 is read through Nvl, so a null counts as zero. Columns read
                    // directly with GetDecimal or GetString in this method must not be null.
                    sbLinea.Append((decimal.Parse(Funcion.Nvl(dtPlanillaNReader, 65, 0).ToString()) != 0 ? Funcion.RPad(dtPlanillaNReader.GetDecimal(65).ToString(), 7, '0').Replace(",", ".") : "0.00000") + (Excel ? Separador : "")); // Tasa de Descuento Licencias y Zonas Extremos
                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 113, 0).ToString(), 9, '0') + (Excel ? Separador : ""));        // Monto Base Cálculo Calculo Licencias y Zonas Extremos
                    sbLinea.Append(Funcion.RPad(" ", 2, ' ') + (Excel ? Separador : ""));                                                       // Tipo de Cuenta Cte. Empleado Auxiliar (Opcional) 
                    sbLinea.Append(Funcion.RPad(" ", 16, ' ') + (Excel ? Separador : ""));                                                      // Numero de Cuenta Cte. Empleado Auxiliar (Opcional) 
                    sbLinea.Append(dtPlanillaNReader.GetString(78) + (Excel ? Separador : ""));                                                 // Columna 554 - 556.  Indicador Ausencias Injustificadas               
                    sbLinea.Append(Funcion.RPad(dtPlanillaNReader.GetValue(83).ToString(), 6, ' ') + (Excel ? Separador : ""));                 // Centro de Costo del Empleado
                    // Only the fields from "Día de Recibo" onward are guarded. If anything in this
                    // block throws, the fields it already wrote are dropped, a filler of 174 spaces
                    // and one separator is appended, and the line is still written.
                    int iLargoAntesRecibo = sbLinea.Length;
                    try
                    {
                        // The day is left blank when column 84 is null, DBNull, whitespace or "0".
                        // The null tests come first, so ToString is not called on a null value.
                        if (!(dtPlanillaNReader.GetValue(84) != null && dtPlanillaNReader.GetValue(84) != DBNull.Value && !string.IsNullOrWhiteSpace(dtPlanillaNReader.GetValue(84).ToString())) || (string.Compare(dtPlanillaNReader.GetValue(84).ToString(), "0", true) == 0))
                            sbLinea.Append(" " + (Excel ? Separador : ""));                                                                     // Día de Recibo                   ( Columna 564 )
                        else
                            sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetValue(84).ToString(), 1, ' ') + (Excel ? Separador : ""));         // Día de Recibo 
                        // Writes "1" only when column 84 is exactly "5", and blank for any other
                        // value, including null.
                        sbLinea.Append((dtPlanillaNReader.GetValue(84).ToString() == "5" ? "1" : " ") + (Excel ? Separador : ""));              // Pago Nomina BOuche 5=Opcion del recibo manual
                        EscribirFechaConValidacion(dtPlanillaNReader.GetValue(85).ToString(), sbLinea, Excel, Separador);                       // Inicio del procesamiento de Vacaciones para los empleados con el campo C.CODIGO en la O.S. 555
                        // The end-of-vacation date is written only when column 12 is "X".
                        // Otherwise a blank goes through the same validation, so the field width
                        // is kept.
                        EscribirFechaConValidacion((dtPlanillaNReader.GetString(12) == "X" ? dtPlanillaNReader.GetValue(86).ToString() : " "), sbLinea, Excel, Separador);// Termino de Vacaciones para los empleados con el campo C.CODIGO en la O.S. 555
                        // The blank date fields are still passed through
                        // EscribirFechaConValidacion, so they take the same width and separator as
                        // real dates.
                        EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);  // Inicio del procesamiento de Anticipos para los empleados con el campo C.CODIGO en la O.S. 555
                        EscribirFechaConValidacion(" ", sbLinea, Excel, Separador); // Termino de Anticipos para los empleados con el campo C.CODIGO en la O.S. 555
                        EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);    // Desde Vigencia  
                        EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);    // Hasta Vigencia
                        EscribirFechaConValidacion(" ", sbLinea, Excel, Separador); // Fecha Inicio Recepción del Pago
                        EscribirFechaConValidacion(" ", sbLinea, Excel, Separador); // Fecha Término Recepción del Pago
                        EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);
                        EscribirFechaConValidacion(dtPlanillaNReader.GetValue(94).ToString(), sbLinea, Excel, Separador);                       // Desde Vigencia  RUT Cuenta Vista
                        EscribirFechaConValidacion(dtPlanillaNReader.GetValue(95).ToString(), sbLinea, Excel, Separador);                       // Hasta Vigencia  RUT Cuenta Vista
                        EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);// Fecha Inicio Recepción del Pago
                        EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);   // Fecha Término Recepción del Pago
                        EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);
                        EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);
                        // Column 144 is read with GetValue, so a DBNull value becomes an empty
                        // string before padding.
                        sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetValue(144).ToString(), 9, '0') + (Excel ? Separador : ""));             // Monto Pago Horas Extraordinarias
                        sbLinea.Append(Funcion.LPad("0", 3, '0') + (Excel ? Separador : ""));                                                   // IBS Horas Extraordinarias
                        EscribirFechaConValidacion("", sbLinea, Excel, Separador);// Fecha Inicio Recepción del Pago
                        sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 176, 0).ToString(), 7, '0') + (Excel ? Separador : ""));     // Factor Valor Practico                        
                    }
                    catch (Exception)
                    {
                        sbLinea.Length = iLargoAntesRecibo;
                        sbLinea.Append(Funcion.LPad(" ", 174, ' ') + (Excel ? Separador : ""));
                    }
                    // The replacement runs on the finished line, separators included. It returns a
                    // new builder that takes the place of sbLinea.
                    if (bCterEspeciales)
                        sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                    prcHerramientas.GenerarNodoGuia(dtPlanillaNReader);
                    // EscribirLinea returns the updated position. Storing it back keeps the next
                    // record from overwriting this one.
                    posicion = prcHerramientas.EscribirLinea(sbLinea, true, false, posicion);
            }
        }

        #endregion
    }
}
