#region Librerias

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Data;
using System.Linq;
using System.Text;

#endregion

namespace EvbeLio.Rpt.CL
{
    public partial class FiaArchivoV3 : BaseBD, IArchivosPLanos
    {
        #region Métodos -> Formato Retroactivo y Novedades

        // --> LINEA [02] -> SANCIONES ADMINISTRATIVAS e INCAPACIDADES
        private void PlanillaNLineaSancion(IDataReader dtPlanillaNReader, bool Excel = false, string Separador = "")
        {
            // Por la sole presencia de un registro [01] se inicia escribiendo la segunda linea
            if (dtPlanillaNReader.GetString(20) == "X" || dtPlanillaNReader.GetString(20) == "C")
            { dFila += 1; dSecuencia = dFila;
                // The counter is advanced before anything is written, so each employee line gets
                // the next sequence number. Column 77, the CCF IBC, is registered for this
                // identification, with null taken as 0.
                AgregarEmpleadoValor(dtPlanillaNReader.GetString(2), dtPlanillaNReader.IsDBNull(77) ? 0 : Convert.ToDecimal(dtPlanillaNReader.GetValue(77)));
                //Escribe linea
                sbLinea.Clear();
                // In fixed-width mode fields are joined with nothing between them, so each field's
                // padded width sets the position of every later field. With Excel set, Separador
                // follows every field, including the last one on the line.
                sbLinea.Append("02" + (Excel ? Separador : ""));                                                                // 01.Constante 02
                // Sequence number zero-padded to 5 digits, for example 7 gives "00007".
                sbLinea.Append(Funcion.LPad((dSecuencia).ToString(), 5, '0') + (Excel ? Separador : ""));                       // 02.Secuencial Segun [Empleados] Remplazo de [TRIM]
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 1, " ").ToString(), 2, ' ') + (Excel ? Separador : "")); // 03.Tipo de Identificacion
                sbLinea.Append(Funcion.RPad(dtPlanillaNReader.GetString(2), 16, ' ') + (Excel ? Separador : ""));               // 04.Número Identificacion
                // Column 3 is read without a null check, so it must hold a value. Field 06, by
                // contrast, falls back to 0.
                sbLinea.Append(Funcion.LPad((dtPlanillaNReader.GetDecimal(3)).ToString(), 2, '0') + (Excel ? Separador : ""));  // 05.Día Inicia Sanción
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 4, 0).ToString(), 2, '0') + (Excel ? Separador : "")); // 06.Día Fin Sanción
                sbLinea.Append(dtPlanillaNReader.GetString(5) + (Excel ? Separador : ""));                                      // 07."S" → Suspensión Disciplinaria
                // When column 155 is "S", field 08 is "X" and field 09 is 5 blanks. Otherwise
                // field 08 is blank and field 09 comes from column 6, zero-padded to 5 with null
                // as 0.
                if (dtPlanillaNReader.GetString(155) == "S")
                {
                    sbLinea.Append("X" + (Excel ? Separador : "")); sbLinea.Append(Funcion.LPad(" ", 5, ' ') + (Excel ? Separador : ""));    // 08.X, 09.Fecha Radicado de Sanción
                }
                else
                {
                    sbLinea.Append(" " + (Excel ? Separador : "")); sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 6, 0).ToString(), 5, '0') + (Excel ? Separador : ""));
                }

                // First name and first surname (columns 7 and 9) are read directly and must be
                // non-null. The second name and second surname fall back to a blank.
                sbLinea.Append(Funcion.RPad((dtPlanillaNReader.GetString(7)).Trim(), 20, ' ') + (Excel ? Separador : ""));      // 10.Primer Nombre
                sbLinea.Append(Funcion.RPad(Funcion.Nvl(dtPlanillaNReader, 8, ' ').ToString().Trim(), 30, ' ') + (Excel ? Separador : "")); // 11.Segundo Nombre
                sbLinea.Append(Funcion.RPad((dtPlanillaNReader.GetString(9)).Trim(), 20, ' ') + (Excel ? Separador : ""));      // 12.Primer Apellido
                sbLinea.Append(Funcion.RPad(Funcion.Nvl(dtPlanillaNReader, 10, ' ').ToString().Trim(), 30, ' ') + (Excel ? Separador : "")); // 13.Segundo Apellido
                // These single blanks keep the positions of fields that this line type does not
                // fill.
                sbLinea.Append(" " + (Excel ? Separador : ""));                                                                 // 14.Sexo
                sbLinea.Append(dtPlanillaNReader.GetString(12) + (Excel ? Separador : ""));                                     // 15.Ingreso o Retiro
                sbLinea.Append(" " + (Excel ? Separador : ""));                                                                 // 16.TIPO COTIZANTE
                sbLinea.Append(" " + (Excel ? Separador : ""));                                                                 // 17.DIAS IGE
                sbLinea.Append(" " + (Excel ? Separador : ""));                                                                 // 18.DIAS LMA
                sbLinea.Append(" " + (Excel ? Separador : ""));                                                                 // 19.DIAS VAC
                sbLinea.Append(" " + (Excel ? Separador : ""));                                                                 // Registros en Blanco
                sbLinea.Append(dtPlanillaNReader.GetString(18) + (Excel ? Separador : ""));                                     // 20.'X' SI ES INCAPACIDAD
                sbLinea.Append(" " + (Excel ? Separador : ""));                                                                 // 22.Registros en Blanco
                //* Inicia Retroactivo y Novedades
                sbLinea.Append(dtPlanillaNReader.GetString(20) + (Excel ? Separador : ""));   // SANCION ADMINISTRATIVA
                sbLinea.Append(" " + (Excel ? Separador : ""));  // Registros en Blanco
                sbLinea.Append(" " + (Excel ? Separador : "")); // Registros en Blanco 
                sbLinea.Append(" " + (Excel ? Separador : "")); // Registros en Blanco
                sbLinea.Append(" " + (Excel ? Separador : "")); // Registros en Blanco
                sbLinea.Append(" " + (Excel ? Separador : "")); // Registros en Blanco
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 26, 0).ToString(), 2, '0') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.RPad(Funcion.Nvl(dtPlanillaNReader, 27, ' ').ToString(), 6, ' ') + (Excel ? Separador : ""));    // FECHAIBCIbg. ANTIGÜA
                sbLinea.Append(Funcion.RPad(Funcion.Nvl(dtPlanillaNReader, 28, ' ').ToString(), 6, ' ') + (Excel ? Separador : ""));    // FECHAIBCIbgTemp  ANTIGÜA
                sbLinea.Append(Funcion.RPad(Funcion.Nvl(dtPlanillaNReader, 29, ' ').ToString(), 6, ' ') + (Excel ? Separador : ""));     // FECHAIBCIcag ANTIGÜA
                sbLinea.Append(Funcion.RPad(Funcion.Nvl(dtPlanillaNReader, 30, ' ').ToString(), 6, ' ') + (Excel ? Separador : ""));    // FECHAIBCIcagTemp  ANTIGÜA
                sbLinea.Append(Funcion.RPad(Funcion.Nvl(dtPlanillaNReader, 31, ' ').ToString(), 6, ' ') + (Excel ? Separador : ""));    // FECHAIBCIperSal ANTIGÜA

                //// DIAS ACTUALES
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 67, 0).ToString(), 2, '0') + (Excel ? Separador : ""));                                                       // 32. NUMERO DE DIAS COTIZADOS A PENSIONES
                // When bReportarDiasESPARL is false, a person for whom EsDocente is true reports
                // "00" days here. An identification that is not numeric is treated as not a
                // teacher. This call sits outside the try, so a failure leaves the method.
                sbLinea.Append(Funcion.LPad(bReportarDiasESPARL ? Funcion.Nvl(dtPlanillaNReader, 67, 0).ToString() : (EsDocenteIdentificacionPlanilla(dtPlanillaNReader.GetString(2)) ? "00" : Funcion.Nvl(dtPlanillaNReader, 67, 0).ToString()), 2, '0') + (Excel ? Separador : ""));  // 33. DIAS COTIZADOS A SALUD
                sbLinea.Append(Funcion.LPad(bReportarDiasESPARL ? Funcion.Nvl(dtPlanillaNReader, 67, 0).ToString() : (EsDocenteIdentificacionPlanilla(dtPlanillaNReader.GetString(2)) ? "00" : Funcion.Nvl(dtPlanillaNReader, 67, 0).ToString()), 2, '0') + (Excel ? Separador : ""));    // 34. DIAS COTIZADOS A RIESGOS PROFESIONALES
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 67, 0).ToString(), 2, '0') + (Excel ? Separador : ""));                                                       // 35. DIAS COTIZADOS A CCF

                // Column 36 is read without a null check and is zero-padded to 9.
                sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetDecimal(36).ToString(), 9, '0') + (Excel ? Separador : "")); // 36. SALARIO BASICO EN PESOS SIN CENTAVOS
                sbLinea.Append(dtPlanillaNReader.GetString(37) + (Excel ? Separador : "")); // Tipo de Salario Integral/No Integral

                // iDebugError records how far the line got, so a later failure can be placed at
                // stage 7, 8, 9 or 10.
                iDebugError = 7;
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 79, 0).ToString(), 9, '0') + (Excel ? Separador : ""));     // 38.IBC DE PENSIONES SIN CENTAVOS                     GASTO_MATERIALES_10 SUMADO
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 80, 0).ToString(), 9, '0') + (Excel ? Separador : ""));     // 39.IBC DE SALUD SIN CENTAVOS                         
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 76, 0).ToString(), 9, '0') + (Excel ? Separador : ""));     // 40.IBC DE RIESGOS SIN CENTAVOS                       
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 77, 0).ToString(), 9, '0') + (Excel ? Separador : ""));     // 41.IBC DE CCF SIN CENTAVOS                           

                iDebugError = 8;
                // The pension rate is printed only when the pension IBC (column 79) is non-zero.
                // The column 81 value is padded on the right with '0' to 7 characters and a comma
                // becomes a dot. For example, "0,16" becomes "0,16000" and then "0.16000".
                // Otherwise the fixed "0.00000" is written. decimal.Parse follows the current
                // culture.
                sbLinea.Append((decimal.Parse(Funcion.Nvl(dtPlanillaNReader, 79, 0).ToString()) != 0 ? Funcion.RPad(Funcion.Nvl(dtPlanillaNReader, 81, 0).ToString(), 7, '0').Replace(",", ".") : "0.00000") + (Excel ? Separador : ""));

                // Column 70 feeds both field 43 and field 46, so both always show the same amount.
                sbLinea.Append(Funcion.LPad((dtPlanillaNReader.GetDecimal(70)).ToString(), 9, '0') + (Excel ? Separador : "")); // 43.Aporte Voluntario del Trabajador
                sbLinea.Append(Funcion.LPad("0", 9, '0') + (Excel ? Separador : ""));                                            // 44.Aporte Voluntario del Aportante
                sbLinea.Append(Funcion.LPad("0", 9, '0') + (Excel ? Separador : ""));                                            // 45.Total Cot. Obligatoria (AFP)   

                sbLinea.Append(Funcion.LPad((dtPlanillaNReader.GetDecimal(70)).ToString(), 9, '0') + (Excel ? Separador : ""));  // 46.Cot. Obligatoria TRABAJADOR
                sbLinea.Append(Funcion.LPad("0", 9, '0') + (Excel ? Separador : ""));                                            // 47.Cot. Obligatoria APORTANTE
                sbLinea.Append(Funcion.LPad("0", 9, '0') + (Excel ? Separador : ""));                                            // 48.APORTE PARA SOLIDARIDAD PENSIONAL TRABAJADOR      GASTO_MATERIALES_10 SUMADO

                iDebugError = 9;
                // The health rate is printed only when both the health IBC (column 80) and the
                // rate (column 82) are non-zero. If either is zero, the field is "0.00000": this
                // branch covers a zero rate, and the else branch covers a zero IBC.
                if (decimal.Parse(Funcion.Nvl(dtPlanillaNReader, 80, 0).ToString()) != 0 && decimal.Parse(Funcion.Nvl(dtPlanillaNReader, 82, 0).ToString()) == 0)
                {
                    sbLinea.Append("0.00000" + (Excel ? Separador : ""));
                }
                else
                {
                    iDebugError = 10;
                    sbLinea.Append((decimal.Parse(Funcion.Nvl(dtPlanillaNReader, 80, 0).ToString()) != 0 ? Funcion.RPad(Funcion.Nvl(dtPlanillaNReader, 82, 0).ToString(), 7, '0').Replace(",", ".") : "0.00000") + (Excel ? Separador : ""));
                }
                // The total pension contribution comes from column 69, zero-padded to 9 with null
                // as 0.
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 69, 0).ToString(), 9, '0') + (Excel ? Separador : "")); // 50.'VALOR DE COTIZACION OBLIGATORIA TOTAL A PENSION' GASTO_MATERIALES_10 SUMADO

                
                sbLinea.Append(Funcion.LPad("0", 9, '0') + (Excel ? Separador : ""));    // 51--> APORTE SOLIDARIDAD TRABAJADOR
                sbLinea.Append(Funcion.RPad(" ", 15, ' ') + (Excel ? Separador : ""));   // 52--> NUMERO DE CUENTA DE AHORRO PENSIONAL
                sbLinea.Append(Funcion.LPad("0", 9, '0') + (Excel ? Separador : ""));    // 53--> ADICIONAL APORTANTE
                sbLinea.Append(Funcion.RPad(" ", 15, ' ') + (Excel ? Separador : ""));   // 54--> NUMERO DE CUENTA DE AHORRO PENSIONAL DEL FONDO DONDE SE ADMITAN APORTES ADICIONALES
                sbLinea.Append(Funcion.LPad("0", 9, '0') + (Excel ? Separador : ""));    // 55--> Aportes Voluntarios a los Fondos de Pensiones del Trabajador (AHORROS)
                // This rate is written with 7 decimals and is 9 characters wide, while the other
                // fixed rates are 7 characters wide.
                sbLinea.Append("0.0000000" + (Excel ? Separador : ""));                  // 56--> % DE COTZACION NORMAL PENSION
                sbLinea.Append(Funcion.LPad("0", 9, '0') + (Excel ? Separador : ""));    // 57--> VALOR SANCION POR MORA PENSION
                sbLinea.Append(Funcion.LPad("0", 9, '0') + (Excel ? Separador : ""));    // 58--> Valor de la sanción mora pensión
                sbLinea.Append("0.00000" + (Excel ? Separador : ""));                    // 59--> % COTIZACION ALTO RIESGO PENSION
                sbLinea.Append(Funcion.LPad("0", 9, '0') + (Excel ? Separador : ""));    // 60--> CVALOR COTIZACIÓN ALTO RIESGO PENSIÓN        
                sbLinea.Append("0.00000" + (Excel ? Separador : ""));                    // 61--> % COTIZACION NORMAL PENSASION
                sbLinea.Append(Funcion.LPad("0", 9, '0') + (Excel ? Separador : ""));    // 62--> VALOR NORMAL DE PENSION
                sbLinea.Append("0.00000" + (Excel ? Separador : ""));                    // 63--> % APORTE CUENTA DE AHORRO PENSIONAL
                sbLinea.Append(Funcion.LPad("0", 9, '0') + (Excel ? Separador : ""));    // 64--> APORTES AFP SECTOR PUBLICO
                sbLinea.Append("0.00000" + (Excel ? Separador : ""));                    // 65--> % COTIZACION SANCION PENSION
                sbLinea.Append(Funcion.LPad("0", 9, '0') + (Excel ? Separador : ""));    // 66--> VALOR COTIZACION SANCION PENSION
                sbLinea.Append(Funcion.RPad(" ", 2, ' ') + (Excel ? Separador : ""));    // 67--> INDICADOR DE ULTIMA COTIZACION AL SISTEMA
                sbLinea.Append(Funcion.RPad(" ", 16, ' ') + (Excel ? Separador : ""));   // 68--> NIT DE LA EOSFOT 

                sbLinea.Append(dtPlanillaNReader.GetString(78) + (Excel ? Separador : ""));                            // 69 Cod Arl
                sbLinea.Append(Funcion.RPad(Funcion.Nvl(dtPlanillaNReader, 83, 0).ToString(), 6, ' ') + (Excel ? Separador : ""));    // 70 Fecha radicado de incapacidad --> ANTERIORMENTE "FechaIBCIrl"

                // 71  CLASE DE Novedad
                int iLargoAntesRecibo = sbLinea.Length;
                try
                {
                    // Novelty class stays blank for null, DBNull, whitespace or "0". If anything
                    // in this block throws, what it already appended is dropped and 174 spaces
                    // are appended in its place.
                    if (dtPlanillaNReader.GetValue(84) == null || dtPlanillaNReader.GetValue(84) == DBNull.Value || string.IsNullOrWhiteSpace(dtPlanillaNReader.GetValue(84).ToString()) || string.Compare(dtPlanillaNReader.GetValue(84).ToString(), "0", true) == 0)
                        sbLinea.Append(" " + (Excel ? Separador : ""));
                    else
                        sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetValue(84).ToString(), 1, ' ') + (Excel ? Separador : ""));
                    // 72 Novedad TDE
                    sbLinea.Append((dtPlanillaNReader.GetValue(84).ToString() == "5" ? "1" : " ") + (Excel ? Separador : ""));
                    // 73 ANTES : PENSION Fecha Ini y FinPens Novedad
                    EscribirFechaConValidacion(dtPlanillaNReader.GetValue(85).ToString(), sbLinea, Excel, Separador);
                    // 74 ANTES : ARL FechaIBCirl Novedad 
                    EscribirFechaConValidacion((dtPlanillaNReader.GetString(12) == "X") ? dtPlanillaNReader.GetValue(86).ToString() : " ", sbLinea, Excel, Separador);
                    // 75 ANTES : CCF FechaIBCccf Novedad
                    EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);
                    // 76 ANTES : FechaIBCESPARL Novedad 
                    EscribirFechaConValidacion(dtPlanillaNReader.GetValue(88).ToString(), sbLinea, Excel, Separador);
                    // 77 ANTES : FechaDE Novedad, cuando no tiene esa Fecha es vacio 
                    EscribirFechaConValidacion(dtPlanillaNReader.GetValue(89).ToString(), sbLinea, Excel, Separador);
                    // 78 ANTES : SAL CON IB Novedad (CAUSA DEVOLUCION APORTES : QUE PERIODOS Y QUE VALORES SE DEVOLVIERON AL TRABAJADOR)
                    EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);
                    // 79 ANTES : SAL PENSION SAL CON IBC Novedad 
                    EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);
                    // 80 ANTES : SAL SALUD SAL PEN Novedad                
                    EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);
                    // 81 ANTES : F_ING_DESP_VACACIONES
                    EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);
                    // 82 ANTES : F_RETIRO_DESP_VACACIONES
                    EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);
                    // 83 ANTES : F_AUTORIZADO_POR_EL_EMPLEADOR
                    EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);
                    // 84 ANTES : F_REINTEGRO_POR_LICENCIA_NO_REM
                    EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);                    
                    // 85 ANTES : F_INGRESO_AL_OTRO_CARGO_SALUD
                    EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);
                    // Two more empty date fields follow, holding their positions before Kp.
                    EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);
                    EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);
                    // Kp Inglaterra
                    sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetValue(153).ToString(), 9, '0') + (Excel ? Separador : "")); // : Kp
                    // Nc Inglaterra
                    sbLinea.Append(Funcion.LPad("0", 3, '0') + (Excel ? Separador : ""));
                    // Fecha MPyP Preventiva y Trabajo
                    EscribirFechaConValidacion("", sbLinea, Excel, Separador);
                    // Column 176 is zero-padded to 7, with null taken as 0.
                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 176, 0).ToString(), 7, '0') + (Excel ? Separador : "")); // Efem Pension
                }
                catch (Exception) { sbLinea.Length = iLargoAntesRecibo; sbLinea.Append(Funcion.LPad(" ", 174, ' ') + (Excel ? Separador : "")); }

                // Special characters are replaced only after the whole line is built, so every
                // field, separators included, goes through the replacement.
                if (bCterEspeciales)
                    sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                // The guide node is generated from the same reader row before the line is written.
                prcHerramientas.GenerarNodoGuia(dtPlanillaNReader);

                // EscribirLinea returns the new position, and it must be stored so the next line
                // continues from there.
                posicion = prcHerramientas.EscribirLinea(sbLinea, true, false, posicion);
            }
        }

        private bool EsDocenteIdentificacionPlanilla(string identificacion)
        {
            decimal numero;
            return decimal.TryParse(identificacion, out numero) && EsDocente(numero);
        }

        #endregion
    }
}
