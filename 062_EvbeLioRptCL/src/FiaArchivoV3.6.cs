using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace EvbeLio.Rpt.CL
{
    public partial class FiaArchivoV3 : BaseBD, IArchivosPLanos
    {
        private void PlanillaNLineaLicRemun(IDataReader dtPlanillaNReader, bool Excel = false, string Separador = "")
        {
            // Only rows whose column 156 is "L" produce a line; any other row leaves the row
            // counter, the per-document totals and the output untouched.
            if (dtPlanillaNReader.GetString(156) == "L")
            {
                // The counter advances before the line is written, so sequence numbers run on from
                // the previous written line and skipped rows leave no gaps.
                dFila += 1;
                dSecuencia = dFila;

                // The column 162 value is added to the document's running total before any field
                // is built, so the total already includes this row even if building the line
                // throws later.
                AgregarEmpleadoValor(dtPlanillaNReader.GetString(2),
                        dtPlanillaNReader.IsDBNull(162) ? 0 : Convert.ToDecimal(dtPlanillaNReader.GetValue(162)));

                sbLinea.Clear();
                // In Excel mode every field is followed by the separator, so one routine writes
                // both the fixed-width text and the delimited layout.
                sbLinea.Append("02" + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(dSecuencia.ToString(), 5, '0') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 1, " ").ToString(), 2, ' ') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.RPad(dtPlanillaNReader.GetString(2), 16, ' ') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetDecimal(3).ToString(), 2, '0') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 4, 0).ToString(), 2, '0') + (Excel ? Separador : ""));
                sbLinea.Append(dtPlanillaNReader.GetString(5) + (Excel ? Separador : ""));

                // When column 155 is "S", an "X" marker is written and the next five-character
                // field is blank; otherwise the marker is blank and column 6 fills those five
                // digits.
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

                sbLinea.Append(Funcion.RPad(dtPlanillaNReader.GetString(7).Trim(), 20, ' ') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.RPad(Funcion.Nvl(dtPlanillaNReader, 8, ' ').ToString().Trim(), 30, ' ') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.RPad(dtPlanillaNReader.GetString(9).Trim(), 20, ' ') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.RPad(Funcion.Nvl(dtPlanillaNReader, 10, ' ').ToString().Trim(), 30, ' ') + (Excel ? Separador : ""));
                sbLinea.Append(" " + (Excel ? Separador : "")); //"J"
                sbLinea.Append(" " + (Excel ? Separador : "")); //#
                sbLinea.Append(" " + (Excel ? Separador : "")); //Cóodigo sede
                sbLinea.Append(" " + (Excel ? Separador : "")); //Nombre Sede
                sbLinea.Append(" " + (Excel ? Separador : ""));
                sbLinea.Append(" " + (Excel ? Separador : "")); //Codigo Subsidio
                sbLinea.Append(" " + (Excel ? Separador : "")); //Nombre subsidio
                sbLinea.Append(dtPlanillaNReader.GetString(18) + (Excel ? Separador : ""));
                sbLinea.Append(" " + (Excel ? Separador : "")); //Código Regional
                sbLinea.Append(" " + (Excel ? Separador : "")); //Código Subregional
                sbLinea.Append(" " + (Excel ? Separador : "")); //Nombre Subregional
                sbLinea.Append(" " + (Excel ? Separador : "")); //Fecha Pago Parcial SGP
                sbLinea.Append(dtPlanillaNReader.GetString(156) + (Excel ? Separador : ""));
                sbLinea.Append(" " + (Excel ? Separador : "")); //Tipo Informe
                sbLinea.Append(" " + (Excel ? Separador : "")); //Acreditación pasa Tiempo
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 26, 0).ToString(), 2, '0') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.RPad(Funcion.Nvl(dtPlanillaNReader, 27, ' ').ToString(), 6, ' ') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.RPad(Funcion.Nvl(dtPlanillaNReader, 28, ' ').ToString(), 6, ' ') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.RPad(Funcion.Nvl(dtPlanillaNReader, 29, ' ').ToString(), 6, ' ') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.RPad(Funcion.Nvl(dtPlanillaNReader, 30, ' ').ToString(), 6, ' ') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.RPad(Funcion.Nvl(dtPlanillaNReader, 31, ' ').ToString(), 6, ' ') + (Excel ? Separador : ""));

                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 159, 0).ToString(), 2, '0') + (Excel ? Separador : ""));
                // This days field and the next one repeat column 159 unless bReportarDiasESPARL is
                // off and EsDocente is true, in which case they are "00". Column 2 text that is
                // not numeric is taken as not EsDocente. Each EsDocente call runs its own
                // query, so this makes two queries per line.
                sbLinea.Append(Funcion.LPad((bReportarDiasESPARL ? Funcion.Nvl(dtPlanillaNReader, 159, 0).ToString()
                    : EsDocenteIdentificacionPlanilla(dtPlanillaNReader.GetString(2)) ? "00" : Funcion.Nvl(dtPlanillaNReader, 159, 0).ToString()
                ), 2, '0') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad((bReportarDiasESPARL ? Funcion.Nvl(dtPlanillaNReader, 159, 0).ToString()
                    : EsDocenteIdentificacionPlanilla(dtPlanillaNReader.GetString(2)) ? "00" : Funcion.Nvl(dtPlanillaNReader, 159, 0).ToString()
                ), 2, '0') + (Excel ? Separador : ""));     //Nomina
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 159, 0).ToString(), 2, '0') + (Excel ? Separador : ""));    //ESP AFC
                sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetDecimal(36).ToString(), 9, '0') + (Excel ? Separador : ""));
                sbLinea.Append(dtPlanillaNReader.GetString(37) + (Excel ? Separador : ""));
                iDebugError = 31;
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 161, 0).ToString(), 9, '0') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 160, 0).ToString(), 9, '0') + (Excel ? Separador : ""));

                iDebugError = 32;
                // The value from column 172 is written only when the column 159 days are above
                // zero; zero or negative days give "0".
                sbLinea.Append(Funcion.LPad(decimal.Parse(Funcion.Nvl(dtPlanillaNReader, 159, 0).ToString()) <= 0 ? "0" : dtPlanillaNReader.GetDecimal(172).ToString(), 9, '0') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 162, 0).ToString(), 9, '0') + (Excel ? Separador : ""));
                // Rates are right-padded with zeros and any comma is turned into a dot, so the
                // text does not depend on culture. For example, 0.04 written as "0,04" becomes
                // "0,04000" and then "0.04000". A zero rate is written as the literal "0.00000".
                sbLinea.Append((dtPlanillaNReader.GetDecimal(42) != 0 ? Funcion.RPad(dtPlanillaNReader.GetDecimal(42).ToString(), 7, '0').Replace(",", ".") : "0.00000") + (Excel ? Separador : ""));
                iDebugError = 33;
                // This field is the sum of columns 165 and 166.
                var dLinea = decimal.Parse(Funcion.Nvl(dtPlanillaNReader, 165, 0).ToString()) + decimal.Parse(Funcion.Nvl(dtPlanillaNReader, 166, 0).ToString());
                sbLinea.Append(Funcion.LPad(dLinea.ToString(), 9, '0') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetDecimal(44).ToString(), 9, '0') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetDecimal(45).ToString(), 9, '0') + (Excel ? Separador : ""));
                iDebugError = 34;
                // dLinea keeps the 165+166 sum and adds columns 44 and 45. For example,
                // 100+50+20+10 gives 180, written as "000000180".
                dLinea = dLinea + decimal.Parse(Funcion.Nvl(dtPlanillaNReader, 44, 0).ToString()) + decimal.Parse(Funcion.Nvl(dtPlanillaNReader, 45, 0).ToString());
                sbLinea.Append(Funcion.LPad(dLinea.ToString(), 9, '0') + (Excel ? Separador : ""));
                iDebugError = 35;
                sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetDecimal(174).ToString(), 9, '0') + (Excel ? Separador : "")); //Valor Cotización Cajas Compensacion
                iDebugError = 36;
                sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetDecimal(175).ToString(), 9, '0') + (Excel ? Separador : "")); //Valor no constitutivo SE SUBE
                iDebugError = 37;
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 48, 0).ToString(), 9, '0') + (Excel ? Separador : ""));
                sbLinea.Append((dtPlanillaNReader.GetDecimal(49) != 0 ? Funcion.RPad(dtPlanillaNReader.GetDecimal(49).ToString(), 7, '0').Replace(",", ".") : "0.00000") + (Excel ? Separador : ""));
                iDebugError = 38;
                // This field is the sum of columns 163 and 164.
                var dTarifaICBF = decimal.Parse(Funcion.Nvl(dtPlanillaNReader, 163, 0).ToString()) + decimal.Parse(Funcion.Nvl(dtPlanillaNReader, 164, 0).ToString());
                sbLinea.Append(Funcion.LPad(dTarifaICBF.ToString(), 9, '0') + (Excel ? Separador : ""));
                iDebugError = 39;
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 51, 0).ToString(), 9, '0') + (Excel ? Separador : ""));

                sbLinea.Append(Funcion.RPad(" ", 15, ' ') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad("0", 9, '0') + (Excel ? Separador : ""));

                sbLinea.Append(Funcion.RPad(" ", 15, ' ') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad("0", 9, '0') + (Excel ? Separador : ""));


                // This rate uses a nine-character width, so its zero literal has seven decimals
                // instead of five.
                sbLinea.Append((dtPlanillaNReader.GetDecimal(54) != 0 ? Funcion.RPad(dtPlanillaNReader.GetDecimal(54).ToString(), 9, '0').Replace(",", ".") : "0.0000000") + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetDecimal(55).ToString(), 9, '0') + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad("0", 9, '0') + (Excel ? Separador : ""));
                sbLinea.Append((dtPlanillaNReader.GetDecimal(57) != 0 ? Funcion.RPad(dtPlanillaNReader.GetDecimal(57).ToString(), 7, '0').Replace(",", ".") : "0.00000") + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 167, 0).ToString(), 9, '0') + (Excel ? Separador : ""));
                sbLinea.Append((dtPlanillaNReader.GetDecimal(59) != 0 ? Funcion.RPad(dtPlanillaNReader.GetDecimal(59).ToString(), 7, '0').Replace(",", ".") : "0.00000") + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 168, 0).ToString(), 9, '0') + (Excel ? Separador : ""));//Val Cotiza SENA SUBE
                sbLinea.Append((dtPlanillaNReader.GetDecimal(61) != 0 ? Funcion.RPad(dtPlanillaNReader.GetDecimal(61).ToString(), 7, '0').Replace(",", ".") : "0.00000") + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 171, 0).ToString(), 9, '0') + (Excel ? Separador : ""));//Val Cotiza ICBF SUBE
                sbLinea.Append((dtPlanillaNReader.GetDecimal(63) != 0 ? Funcion.RPad(dtPlanillaNReader.GetDecimal(63).ToString(), 7, '0').Replace(",", ".") : "0.00000") + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 163, 0).ToString(), 9, '0') + (Excel ? Separador : ""));//Val Cotiza ARL SUBE
                iDebugError = 40;
                // Column 65 goes through Nvl before the zero test, so a null rate writes "0.00000"
                // instead of reaching GetDecimal.
                sbLinea.Append((decimal.Parse(Funcion.Nvl(dtPlanillaNReader, 65, 0).ToString()) != 0 ? Funcion.RPad(dtPlanillaNReader.GetDecimal(65).ToString(), 7, '0').Replace(",", ".") : "0.00000") + (Excel ? Separador : ""));
                sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 170, 0).ToString(), 9, '0') + (Excel ? Separador : ""));//Val Cotiza COMFENALCO SUBE

                sbLinea.Append(Funcion.RPad(" ", 2, ' ') + (Excel ? Separador : ""));//Tipo de Documento del Cotizante principal
                sbLinea.Append(Funcion.RPad(" ", 16, ' ') + (Excel ? Separador : ""));//Número Documento del Cotizante principal. (Obligado si el Tipo documento del cotizante principal (número 69) contiene alguno de los siguientes valores: CC, CE, CD, PA, PE, SC, TI, NR)
                sbLinea.Append(dtPlanillaNReader.GetString(78) + (Excel ? Separador : "")); //Primer Apellido del Cotizante Principal (Obligado si el  Tipo documento del cotizante principal (número 69) contiene alguno de los siguientes valores: CC, CE, CD, PA, PE, SC, TI, NR)
                sbLinea.Append(Funcion.RPad(dtPlanillaNReader.GetValue(83).ToString(), 6, ' ') + (Excel ? Separador : ""));//Tipo cotizante, del cotizante principal.

                // If any tail field throws, the tail fields already written are dropped, 174
                // blanks are appended in their place, and the line is still emitted.
                int iLargoAntesRecibo = sbLinea.Length;
                try
                {
                    // The subtype is written only when column 84 is not null, not blank and not
                    // "0"; otherwise one blank holds its place.
                    if (dtPlanillaNReader.GetValue(84) != null && dtPlanillaNReader.GetValue(84) != DBNull.Value && !string.IsNullOrWhiteSpace(dtPlanillaNReader.GetValue(84).ToString()) && string.Compare(dtPlanillaNReader.GetValue(84).ToString(), "0", true) != 0)
                        sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetValue(84).ToString(), 1, ' ') + (Excel ? Separador : ""));//Subtipo Tipo cotizante, del cotizante principal.
                    else
                        sbLinea.Append(" " + (Excel ? Separador : ""));//Subtipo Tipo cotizante, del cotizante principal.
                    // "1" is written only when column 84 is exactly "5"; any other value writes a
                    // blank.
                    sbLinea.Append(((dtPlanillaNReader.GetValue(84).ToString() == "5") ? "1" : " ") + (Excel ? Separador : ""));//Colombiano en el exterior.
                    // Every date field takes ten characters: a parsed date is written as
                    // yyyy-MM-dd, and a blank or unparsable value is written as ten spaces.
                    EscribirFechaConValidacion(dtPlanillaNReader.GetValue(85).ToString(), sbLinea, Excel, Separador);//Fecha de ingreso. Ok solo cotizantes que cumplan la condición en la que aplica.
                    // The retirement date is taken from column 86 only when column 12 is "X";
                    // otherwise it is written blank.
                    EscribirFechaConValidacion(dtPlanillaNReader.GetString(12) == "X" ? dtPlanillaNReader.GetValue(86).ToString() : " ", sbLinea, Excel, Separador);//Fecha Retiro  Ok solo cotizantes que cumplan la condición en la que aplica.
                    EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);//Inicio de la licencia - Maternidad.	Si Lic. Maternidad viene diligenciada entonces deben diligenciarse todos estos campos, de lo contrario debe quedar en blanco.
                    EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);//Fin de la licencia. Maternidad	Si Lic. Maternidad viene diligenciada entonces deben diligenciarse todos estos campos, de lo contrario debe quedar en blanco.
                    EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);//Inicio de la licencia.	Si Lic. Maternidad viene diligenciada entonces deben diligenciarse todos estos campos, de lo contrario debe quedar en blanco.
                    EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);//Fin de la licencia	Si Lic. Maternidad viene diligenciada entonces deben diligenciarse todos estos campos, de lo contrario debe quedar en blanco.
                    EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);//Inicio de la suspensión temporal del contrato	Si Lic. Maternidad viene diligenciada entonces deben diligenciarse tode los campos, de lo contrario debe quedar en blanco.
                    EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);//Fin de la suspensión temporal del contrato.	Si Lic. Maternidad viene diligenciada entonces deben diligenciarse todos estos campos, de lo contrario debe quedar en blanco.
                    EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);//Inicio de la vacaciones	Si Lic. Maternidad viene diligenciada entonces deben diligenciarse todos estos campos, de lo contrario debe quedar en blanco.
                    EscribirFechaConValidacion(dtPlanillaNReader.GetValue(157).ToString(), sbLinea, Excel, Separador);//Fin de las vacaciones
                    EscribirFechaConValidacion(dtPlanillaNReader.GetValue(158).ToString(), sbLinea, Excel, Separador);//Inicio de la Incapacidad General	Si Lic. Maternidad viene diligenciada entonces deben diligenciarse todos estos campos, de lo contrario debe quedar en blanco.
                    EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);//Fin de la Incapacidad General	Si Lic. Maternidad viene diligenciada entonces deben diligenciarse todos estos campos, de lo contrario debe quedar en blanco.
                    EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);//Inicio de la Licencia no Remunerada o Suspensión temporal del contrato de trabajo acuerdo 1274 de 2020 MPSS
                    EscribirFechaConValidacion(" ", sbLinea, Excel, Separador);//Fin de la Licencia no Remunerada o Suspensión temporal del contrato de trabajo acuerdo 1274 de 2020 MPSS
                    sbLinea.Append(Funcion.LPad(dtPlanillaNReader.GetValue(173).ToString(), 9, '0') + (Excel ? Separador : ""));//Valor Ajuste UPC Adicional acuerdo 1274 de 2020 Ministerio de Salud y protección Social.
                    sbLinea.Append(Funcion.LPad("0", 3, '0') + (Excel ? Separador : ""));//Número de autorización expedida por la Superintendencia de Subsidio Familiar para Contratos sujetos a modalidad de aporte.
                    // An empty string takes the same blank branch as " ", so this field is also
                    // ten spaces.
                    EscribirFechaConValidacion("", sbLinea, Excel, Separador);//Fecha de Vigencia de la autorización expedida por la Superintendencia de Subsidio Familiar para Contratos sujetos a modalidad de aporte. (Obligatorio si se especifico número de autorización expedida por la Superintendencia de Subsidio Familiar para Contratos sujetos a modalidad de aporte (número 145))
                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(dtPlanillaNReader, 176, 0).ToString(), 7, '0') + (Excel ? Separador : "")); //Porcentaje Retención. (Obligatorio si se especifico número de autorización expedida por la Superintendencia de Subsidio Familiar para Contratos sujetos a modalidad de aporte (número 145))
                }
                catch (Exception)
                {
                    sbLinea.Length = iLargoAntesRecibo;
                    sbLinea.Append(Funcion.LPad(" ", 174, ' ') + (Excel ? Separador : ""));
                }
                //con CterEspeciales
                if (bCterEspeciales)
                    sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                // The guide node is generated from the current reader row before the line is
                // written.
                prcHerramientas.GenerarNodoGuia(dtPlanillaNReader);
                // The position returned by EscribirLinea is carried into the next call.
                posicion = prcHerramientas.EscribirLinea(sbLinea, true, false, posicion);
            }
        }


        /// <summary>
        /// Caps the total of all day types at 30 by taking the excess out of the normal days only,
        /// and never returns a negative number. For example, normal 25 + vacation 10 = 35, so the
        /// excess is 5 and the result is 20. Normal 3 + sick 30 = 33, so the excess is 3 and the
        /// result is 0.
        /// </summary>
        private decimal ValidarNumeroDias(decimal dDiasLineaNormal, decimal dDiasSancion, decimal dDiasComision,
            decimal dDiasEnfermedadGeneral, decimal dDiasLicMatPat, decimal dDiasVacaciones,decimal dDiasLR)
        {
            decimal dValidacion = dDiasLineaNormal + dDiasSancion + dDiasComision + dDiasEnfermedadGeneral + dDiasLicMatPat + dDiasVacaciones + dDiasLR;
            decimal dValorFinal=0;

            if (dValidacion > 30)
            {
                dValidacion = dValidacion - 30;
                dValorFinal = dDiasLineaNormal - dValidacion;
            }
            else
            {
                dValorFinal = dDiasLineaNormal;
            }

            return (dValorFinal < 0 ? 0 : dValorFinal);
        }

        /// <summary>
        /// DateTime.Parse uses the current culture, so the same text can parse differently or fail
        /// on another machine locale; a failure falls back to blanks.
        /// </summary>
        private void EscribirFechaConValidacion(string Fecha, StringBuilder sbLinea, bool Excel = false, string Separador = "")
        {
            if (!string.IsNullOrWhiteSpace(Fecha))
            {
                try
                {
                    var fecha_ = DateTime.Parse(Fecha);
                    sbLinea.Append(string.Format("{0:yyyy-MM-dd}", fecha_) + (Excel ? Separador : ""));
                }
                catch (Exception)
                {
                    sbLinea.Append(Funcion.LPad(" ", 10, ' ') + (Excel ? Separador : ""));
                }
            }
            else
                sbLinea.Append(Funcion.LPad(" ", 10, ' ') + (Excel ? Separador : ""));
        }

        /// <summary>
        /// Values for a repeated document number are summed. The key is the exact string, so "123"
        /// and " 123" are kept apart.
        /// </summary>
        private void AgregarEmpleadoValor(string numDocumento, decimal valor)
        {
            if (!empleadoValor.ContainsKey(numDocumento))
                empleadoValor.Add(numDocumento, valor);
            else
            {
                empleadoValor[numDocumento] = empleadoValor[numDocumento] + valor;
            }
        }

        /// <summary>
        /// Stores the request data and immediately marks the request as Procesando.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;

            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Follows the chain of referenced forms until a lookup returns 0, and collects the
        /// sequences and periods visited. For example, 10/202101 → 8/202101 → 5/202012 → 0 gives
        /// "10,8,5" and "202101,202012". A period is added only when it differs from the one just
        /// before it, so non-adjacent repeats are listed again.
        /// </summary>
        public void SecuenciasFia(decimal SecFormulario, decimal periodo, out string secuencias, out string periodos)
        {
            bool bContinuar = true;
            string sSecuencia = SecFormulario.ToString();
            string sPeriodo = periodo.ToString();
            decimal dSecRef;
            dSecRef = new decimal();
            decimal dPeriodoRef;
            dPeriodoRef = new decimal();
            string sPeriodos = periodo.ToString();
            secuencias = string.Empty;
            periodos = string.Empty;
            string sSecuencias = SecFormulario.ToString();
            while (bContinuar)
            {
                this.ObtenerSecformularioRef(decimal.Parse(sSecuencia), decimal.Parse(sPeriodo), out dSecRef, out dPeriodoRef);
                // A reference of 0, which is also the result when no row is found, is the only
                // exit from the loop.
                if (dSecRef.Equals(0M))
                {
                    bContinuar = false;
                }
                if (!dSecRef.Equals(0M))
                {
                    sSecuencia = dSecRef.ToString();
                    if (!sPeriodo.Equals(dPeriodoRef.ToString()))
                    {
                        sPeriodos = string.Concat(sPeriodos, ",", dPeriodoRef.ToString());
                    }
                    sPeriodo = dPeriodoRef.ToString();
                    sSecuencias = string.Concat(sSecuencias, ",", sSecuencia.ToString());
                }
            }
            secuencias = sSecuencias;
            periodos = sPeriodos;
        }

        /// <summary>
        /// Returns 0 for both outputs when no row matches. SECFORMULARIOREF must come back as a
        /// decimal, or the cast throws.
        /// </summary>
        public void ObtenerSecformularioRef(decimal SecFormulario, decimal Periodo, out decimal Secformulario2, out decimal Periodo2)
        {
            Secformulario2 = new decimal();
            Periodo2 = new decimal();
            using (IDbConnection connection = this.Motor.CrearConnection())
            {
                connection.Open();
                // The command is also kept in the Provisional member while the query runs.
                IDbCommand provisional = this.Provisional = this.Motor.CrearCommand(connection);
                try
                {
                    this.Provisional.CommandText = "SELECT SECFORMULARIOREF, PERIODOPROCESO FROM FIA_TCL WHERE SECFORMULARIO = " + this.Motor.CrearParam(this.Provisional, "SecFormulario", SecFormulario) + " AND PERIODO =  " + this.Motor.CrearParam(this.Provisional, "Periodo", Periodo);
                    using (IDataReader dataReader = this.Motor.CrearDataReader(this.Provisional))
                    {
                        if (dataReader.Read())
                        {
                            Secformulario2 = (decimal)dataReader["SECFORMULARIOREF"];
                            Periodo2 = decimal.Parse(dataReader["PERIODOPROCESO"].ToString());
                        }
                        dataReader.Close();
                        Secformulario2 = (Secformulario2.Equals(0M) ? 0M : Secformulario2);
                        Periodo2 = (Periodo2.Equals(0M) ? 0M : Periodo2);
                    }
                }
                finally
                {
                    if (provisional != null)
                    {
                        provisional.Dispose();
                    }
                }
                connection.Close();
            }
        }

        /// <summary>
        /// Parameters are positional: iIndex selects the n-th Param node in document order. Cod
        /// must parse as a decimal. Type "F" values must match yyyy/MM/dd exactly, and any other
        /// type is returned as a string. An index past the last Param yields a null node, and the
        /// next access throws.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal Codigo;
            object Resultado;
            string Tipo;
            XmlDocument parametros = new XmlDocument();
            parametros.LoadXml(this.sParamXML);
            XmlNode parametrosXml = parametros.GetElementsByTagName("PeticionReporte")[0];
            XmlNode parametroXml = parametrosXml.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            Codigo = decimal.Parse(parametroXml.SelectSingleNode("Cod").InnerText);
            Tipo = parametroXml.SelectSingleNode("TipoDato").InnerText.ToString();
            if (Tipo == "F")
                Resultado = DateTime.ParseExact(parametroXml.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                Resultado = parametroXml.SelectSingleNode("Valor").InnerText.ToString();
            return Resultado;
        }

        /// <summary>
        /// Returns an empty string when the root has no Formato element.
        /// </summary>
        private string Formato()
        {
            string value = string.Empty;
            XDocument xDocument = XDocument.Parse(sParamXML);
            XElement xElement = xDocument.Root.Element("Formato");
            if (xElement != null)
                value = xElement.Value;
            return value;
        }

        /// <summary>
        /// True when the employee has at least one TIPOREG 2 row in a schema that belongs to schema
        /// group 5.
        /// </summary>
        private bool EsDocente(decimal CodEmpleado)
        {

            using (IDbConnection cnBD = Motor.CrearConnection())
            {
                cnBD.Open();
                using (var comando = Motor.CrearCommand(cnBD))
                {
                    comando.CommandText =
                    $@"SELECT
                                                 COUNT(1)
                                                FROM 
                                                  ESQUEMA_TCL E
                                                 INNER JOIN ESQUEMAGRUPODET_TCL  EG ON EG.CODESQUEMA = E.CODESQUEMA
                                                 INNER JOIN VINCULACIONDET_TPP VD ON VD.CODESQUEMA = E.CODESQUEMA
                                                WHERE
                                                  EG.CODESQUEMAGRUPO = 5                                                  
                                                 AND VD.TIPOREG = 2
                                                 AND VD.CODEMPLEADO = {Motor.CrearParam(comando, "Codempledo", CodEmpleado)}";

                    return Convert.ToDecimal(comando.ExecuteScalar()) > 0;
                }
            }
        }

    }
}
