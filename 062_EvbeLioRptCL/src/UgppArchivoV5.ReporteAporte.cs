using SpreadsheetLight;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using DocumentFormat.OpenXml.Spreadsheet;
using System.Drawing;
using Color = System.Drawing.Color;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

using EvbeLio.HG.Modelo;
using EvbeLio.CL.Modelo;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Fills sheets that share one layout: rows 1 to 6 are the header block in columns B to D, row
    /// 8 holds the merged section title, row 9 holds field codes, row 10 holds field names, and
    /// detail starts at row 11. SLDocument writes to its currently selected worksheet, so the
    /// caller must select the target sheet before each call.
    /// </summary>
    public partial class UgppArchivoV5 : BaseBD, IArchivosPLanos
    {

        #region REPORTE UGPP_ARCHIVO V5 APORTE
        /// <summary>
        /// Encabezado UGPP Archivo upgg V5
        /// </summary>
        /// <param name="archivo"></param>
        /// <param name="dtFechaFin"></param>
        /// <param name="_InfoDatosEmpresa_M"></param>
        /// <param name="pagina"></param>
        public void EncabezadoReporte(SLDocument archivo, DateTime dtFechaFin, List<InfoDatosEmpresa_M> _InfoDatosEmpresa_M, int pagina)
        {
            // SpreadsheetLight rows and columns are 1-based, so (1, 2) is cell B1.
            archivo.SetCellValue(1 /*Fila*/, 2 /*Columna*/, "Tipo Modalidad");
            archivo.SetCellValue(2 /*Fila*/, 2 /*Columna*/, "Formulario");
            archivo.SetCellValue(3 /*Fila*/, 2 /*Columna*/, "Moneda Informe");
            archivo.SetCellValue(4 /*Fila*/, 2 /*Columna*/, "Entidad");
            archivo.SetCellValue(5 /*Fila*/, 2 /*Columna*/, "Fecha");
            archivo.SetCellValue(6 /*Fila*/, 2 /*Columna*/, "Periodicidad");


            archivo.SetCellValue(1 /*Fila*/, 4 /*Columna*/, "Informe Nomina - UGPP");


            archivo.SetCellValue(2 /*Fila*/, 4 /*Columna*/, "Formulario Nómina - Aportante");

            archivo.SetCellValue(6 /*Fila*/, 4 /*Columna*/, "Ocasional");

            // The "/" in a custom .NET date format is replaced by the current culture's date
            // separator. The written text therefore follows the thread culture unless a culture is
            // passed to ToString.
            DateTime FechaHasta = Fecha.UltimoDiaMes(dtFechaFin);

            string nitEmpresa = "";

            // A null list leaves the Entidad cell empty, while an empty list throws
            // ArgumentOutOfRangeException at [0]. Only the first entry is read. The parameter
            // hides the field of the same name inside this method.
            if (_InfoDatosEmpresa_M != null)
            {
                nitEmpresa = _InfoDatosEmpresa_M[0].NitEmpresa;
            }

            // The codes are stored as text cells, not numbers, so "0" and "1" keep their exact
            // form in the sheet. Column C is the form code: 7001 here, 7003 in the concept header
            // and 7002 in the payroll header.
            archivo.SetCellValue(1 /*Fila*/, 3 /*Columna*/, "7000");
            archivo.SetCellValue(2 /*Fila*/, 3 /*Columna*/, "7001");
            archivo.SetCellValue(3 /*Fila*/, 3 /*Columna*/, "1");
            archivo.SetCellValue(4 /*Fila*/, 3 /*Columna*/, nitEmpresa);
            archivo.SetCellValue(5 /*Fila*/, 3 /*Columna*/, FechaHasta.ToString("yyyy/MM/dd"));
            archivo.SetCellValue(6 /*Fila*/, 3 /*Columna*/, "0");

            // The pagina value must match the header just written (1 aportante, 2 concepto, 3
            // nómina). Otherwise the section title and styling belong to a different sheet.
            EstiloCellEncabezados(archivo, pagina);
        }


        /// <summary>
        /// Same header block as EncabezadoReporte except for the form title and the form code. A
        /// layout change here usually needs the same change in the other two header methods.
        /// </summary>
        public void EncabezadoReporteConcepto(SLDocument archivo, DateTime dtFechaFin, List<InfoDatosEmpresa_M> _InfoDatosEmpresa_M, int pagina)
        {
            archivo.SetCellValue(1 /*Fila*/, 2 /*Columna*/, "Tipo Modalidad");
            archivo.SetCellValue(2 /*Fila*/, 2 /*Columna*/, "Formulario");
            archivo.SetCellValue(3 /*Fila*/, 2 /*Columna*/, "Moneda Informe");
            archivo.SetCellValue(4 /*Fila*/, 2 /*Columna*/, "Entidad");
            archivo.SetCellValue(5 /*Fila*/, 2 /*Columna*/, "Fecha");
            archivo.SetCellValue(6 /*Fila*/, 2 /*Columna*/, "Periodicidad");


            archivo.SetCellValue(1 /*Fila*/, 4 /*Columna*/, "Informe Nomina - UGPP");


            archivo.SetCellValue(2 /*Fila*/, 4 /*Columna*/, "Formulario Nómina - Concepto pago aportante");

            archivo.SetCellValue(6 /*Fila*/, 4 /*Columna*/, "Ocasional");

            DateTime FechaHasta = Fecha.UltimoDiaMes(dtFechaFin);

            string nitEmpresa = "";

            if (_InfoDatosEmpresa_M != null)
            {
                nitEmpresa = _InfoDatosEmpresa_M[0].NitEmpresa;
            }

            archivo.SetCellValue(1 /*Fila*/, 3 /*Columna*/, "7000");
            archivo.SetCellValue(2 /*Fila*/, 3 /*Columna*/, "7003");
            archivo.SetCellValue(3 /*Fila*/, 3 /*Columna*/, "1");
            archivo.SetCellValue(4 /*Fila*/, 3 /*Columna*/, nitEmpresa);
            archivo.SetCellValue(5 /*Fila*/, 3 /*Columna*/, FechaHasta.ToString("yyyy/MM/dd"));
            archivo.SetCellValue(6 /*Fila*/, 3 /*Columna*/, "0");

            EstiloCellEncabezados(archivo, pagina);
        }


        /// <summary>
        /// Payroll sheet header, which pairs with pagina 3 and the 172-column layout.
        /// </summary>
        public void EncabezadoReporteNomina(SLDocument archivo, DateTime dtFechaFin, List<InfoDatosEmpresa_M> _InfoDatosEmpresa_M, int pagina)
        {
            archivo.SetCellValue(1 /*Fila*/, 2 /*Columna*/, "Tipo Modalidad");
            archivo.SetCellValue(2 /*Fila*/, 2 /*Columna*/, "Formulario");
            archivo.SetCellValue(3 /*Fila*/, 2 /*Columna*/, "Moneda Informe");
            archivo.SetCellValue(4 /*Fila*/, 2 /*Columna*/, "Entidad");
            archivo.SetCellValue(5 /*Fila*/, 2 /*Columna*/, "Fecha");
            archivo.SetCellValue(6 /*Fila*/, 2 /*Columna*/, "Periodicidad");


            archivo.SetCellValue(1 /*Fila*/, 4 /*Columna*/, "Informe Nomina - UGPP");


            archivo.SetCellValue(2 /*Fila*/, 4 /*Columna*/, "Formulario de Nómina");

            archivo.SetCellValue(6 /*Fila*/, 4 /*Columna*/, "Ocasional");

            DateTime FechaHasta = Fecha.UltimoDiaMes(dtFechaFin);

            string nitEmpresa = "";

            if (_InfoDatosEmpresa_M != null)
            {
                nitEmpresa = _InfoDatosEmpresa_M[0].NitEmpresa;
            }

            archivo.SetCellValue(1 /*Fila*/, 3 /*Columna*/, "7000");
            archivo.SetCellValue(2 /*Fila*/, 3 /*Columna*/, "7002");
            archivo.SetCellValue(3 /*Fila*/, 3 /*Columna*/, "1");
            archivo.SetCellValue(4 /*Fila*/, 3 /*Columna*/, nitEmpresa);
            archivo.SetCellValue(5 /*Fila*/, 3 /*Columna*/, FechaHasta.ToString("yyyy/MM/dd"));
            archivo.SetCellValue(6 /*Fila*/, 3 /*Columna*/, "0");

            EstiloCellEncabezados(archivo, pagina);
        }

        /// <summary>
        /// Writes the section title in row 8 and styles rows 1 to 10 for the given page. Any pagina
        /// other than 1, 2 or 3 writes nothing and applies no styling.
        /// </summary>
        public void EstiloCellEncabezados(SLDocument archivo, int pagina)
        {
            SLStyle styleTitulos = new SLStyle();
            styleTitulos.SetVerticalAlignment(VerticalAlignmentValues.Center);
            styleTitulos.SetHorizontalAlignment(HorizontalAlignmentValues.Center);
            styleTitulos.Fill.SetPattern(PatternValues.Solid, Color.SlateGray, Color.SlateGray);
            styleTitulos.Font.FontSize = 10;
            styleTitulos.Font.FontName = "Arial";
            styleTitulos.Font.FontColor = Color.White;
            styleTitulos.Font.Bold = true;
            styleTitulos.Border.Outline = true;
            styleTitulos.Border.SetLeftBorder(BorderStyleValues.Thin, SLThemeColorIndexValues.Dark1Color);
            styleTitulos.Border.SetRightBorder(BorderStyleValues.Thin, SLThemeColorIndexValues.Dark1Color);
            styleTitulos.Border.SetTopBorder(BorderStyleValues.Thin, SLThemeColorIndexValues.Dark1Color);
            styleTitulos.Border.SetBottomBorder(BorderStyleValues.Thin, SLThemeColorIndexValues.Dark1Color);

            if (pagina == 1)
            {
                archivo.SetCellValue(8 /*Fila*/, 2 /*Columna*/, "0 Formulario Nómina - Aportante");

                // Styled header cells are B1:B6 for the labels, C1:C4 for the values, and D1:D2
                // and D6 for the titles. C5 and C6 (date and periodicity) keep the default style.
                archivo.SetCellStyle(1 /*Fila Inicio*/, 2 /*Columna Inico*/, 6 /*Fila Final*/, 2 /*Columna Final*/, styleTitulos);
                archivo.SetCellStyle(1, 3, 4, 3, styleTitulos);
                archivo.SetCellStyle(1, 4, 2, 4, styleTitulos);
                archivo.SetCellStyle(6, 4, 6, 4, styleTitulos);


                archivo.SetColumnWidth(2 /*Columna Inicio*/, 30.0); //B - TIPO DOCUMENTO APORTANTE
                archivo.SetColumnWidth(3 /*Columna Inicio*/, 30.0); //C - NÚMERO DOCUMENTO APORTANTE
                archivo.SetColumnWidth(4 /*Columna Inicio*/, 30.0); //D - RAZÓN SOCIAL
                archivo.SetColumnWidth(5 /*Columna Inicio*/, 30.0); //E - NATURALEZA JURÍDICA
                archivo.SetColumnWidth(6 /*Columna Inicio*/, 30.0); //F - TIPO DE APORTANTE
                archivo.SetColumnWidth(7 /*Columna Inicio*/, 30.0); //G - SUJETO PASIVO DEL IMPUESTO SOBRE LA RENTA PARA LA EQUIDAD CREE
                archivo.SetColumnWidth(8 /*Columna Inicio*/, 70.0); //H - CODIGO CONCEPTO DE PAGO - APORTANTE

                // The style goes on every cell before merging, so the border is drawn around the
                // whole merged span. The merged cell shows the top-left value, so the title must
                // stay in B8.
                archivo.SetCellStyle(8 /*Fila Inicio*/, 2 /*Columna Inico*/, 8 /*Fila Final*/, 8 /*Columna Final*/, styleTitulos);
                archivo.MergeWorksheetCells(8 /*Fila Inicio*/, 2 /*Columna Inico*/, 8 /*Fila Final*/, 8 /*Columna Final*/);

                // Column B of rows 9 and 10 is not styled, and neither is column A, where
                // DetalleAporte writes "-" and the consecutive numbers.
                archivo.SetCellStyle(9 /*Fila Inicio*/, 3 /*Columna Inico*/, 10 /*Fila Final*/, 8 /*Columna Final*/, styleTitulos);
            }
            else if (pagina == 2)
            {
                archivo.SetCellValue(8 /*Fila*/, 2 /*Columna*/, "0 Formulario Nómina - Concepto Pago Aportante");

                archivo.SetCellStyle(1 /*Fila Inicio*/, 2 /*Columna Inico*/, 6 /*Fila Final*/, 2 /*Columna Final*/, styleTitulos);
                archivo.SetCellStyle(1, 3, 4, 3, styleTitulos);
                archivo.SetCellStyle(1, 4, 2, 4, styleTitulos);
                archivo.SetCellStyle(6, 4, 6, 4, styleTitulos);


                archivo.SetColumnWidth(2 /*Columna Inicio*/, 30.0); //B - CONCEPTO
                archivo.SetColumnWidth(3 /*Columna Inicio*/, 30.0); //C - NOMBRE CONCEPTO
                archivo.SetColumnWidth(4 /*Columna Inicio*/, 30.0); //D - CUENTA CONTABLE
                archivo.SetColumnWidth(5 /*Columna Inicio*/, 30.0); //E - TIPO PAGO
                archivo.SetColumnWidth(6 /*Columna Inicio*/, 30.0); //F - CLASIFICACION TP NO SALARIAL
                archivo.SetColumnWidth(7 /*Columna Inicio*/, 30.0); //G - CODIGO CONCEPTO DE PAGO LIQUIDACION NOMINA

                archivo.SetCellStyle(8 /*Fila Inicio*/, 2 /*Columna Inico*/, 8 /*Fila Final*/, 7 /*Columna Final*/, styleTitulos);
                archivo.MergeWorksheetCells(8 /*Fila Inicio*/, 2 /*Columna Inico*/, 8 /*Fila Final*/, 7 /*Columna Final*/);

                // Columns C to G match the code and name cells that DetalleConceptos writes in
                // rows 9 and 10.
                archivo.SetCellStyle(9 /*Fila Inicio*/, 3 /*Columna Inico*/, 9 /*Fila Final*/, 7 /*Columna Final*/, styleTitulos);
                archivo.SetCellStyle(10 /*Fila Inicio*/, 3 /*Columna Inico*/, 10 /*Fila Final*/, 7 /*Columna Final*/, styleTitulos);
            }
            else if (pagina == 3)
            {
                archivo.SetCellValue(8 /*Fila*/, 2 /*Columna*/, "0 Formulario Nómina");


                //Estilo centro del reporte
                archivo.SetCellStyle(1 /*Fila Inicio*/, 2 /*Columna Inico*/, 6 /*Fila Final*/, 2 /*Columna Final*/, styleTitulos);
                archivo.SetCellStyle(1, 3, 4, 3, styleTitulos);
                archivo.SetCellStyle(1, 4, 2, 4, styleTitulos);
                archivo.SetCellStyle(6, 4, 6, 4, styleTitulos);


                //Tamaño columnas
                archivo.SetColumnWidth(2 /*Columna Inicio*/, 30.0); //B - Calendario de pago
                archivo.SetColumnWidth(3 /*Columna Inicio*/, 30.0); //C - Fecha Inicio de liquidación
                archivo.SetColumnWidth(4 /*Columna Inicio*/, 30.0); //D - Fecha Fin de Liquidación
                archivo.SetColumnWidth(5 /*Columna Inicio*/, 30.0); //E - Fecha de Pago
                archivo.SetColumnWidth(6 /*Columna Inicio*/, 30.0); //F - Tipo Documento de identificación
                archivo.SetColumnWidth(7 /*Columna Inicio*/, 30.0); //G - Número de documento de identificación
                archivo.SetColumnWidth(8 /*Columna Inicio*/, 30.0); //H - Primer apellido
                archivo.SetColumnWidth(9 /*Columna Inicio*/, 30.0); //I - Segundo apellido
                archivo.SetColumnWidth(10 /*Columna Inicio*/, 30.0); //J - Primer nombre
                archivo.SetColumnWidth(11 /*Columna Inicio*/, 30.0); //K - Segundo nombre
                archivo.SetColumnWidth(12 /*Columna Inicio*/, 30.0); //L - Tipo de cotizante
                archivo.SetColumnWidth(13 /*Columna Inicio*/, 30.0); //M - Subtipo Cotizante
                archivo.SetColumnWidth(14 /*Columna Inicio*/, 30.0); //N - Tipo vinculación 
                // Column 15 is Excel column O, and 172 is FP. The letters in these trailing notes
                // count Ñ as a column, so from here they sit one letter behind Excel's own.
                archivo.SetColumnWidth(15 /*Columna Inicio*/, 30.0); //Ñ - Código del tipo de Cotización 
                archivo.SetColumnWidth(16 /*Columna Inicio*/, 30.0); //O - Código del sub tipo de cotizante
                archivo.SetColumnWidth(17 /*Columna Inicio*/, 30.0); //P - Numero de autorización
                archivo.SetColumnWidth(18 /*Columna Inicio*/, 30.0); //Q - Estado de la autorización
                archivo.SetColumnWidth(19 /*Columna Inicio*/, 30.0); //R - Fecha de reconocimiento
                archivo.SetColumnWidth(20 /*Columna Inicio*/, 30.0); //S - Centro de trabajo
                archivo.SetColumnWidth(21 /*Columna Inicio*/, 30.0); //T - Tipo de tarea
                archivo.SetColumnWidth(22 /*Columna Inicio*/, 30.0); //U - País de residencia
                archivo.SetColumnWidth(23 /*Columna Inicio*/, 30.0); //V - Código de Departamento
                archivo.SetColumnWidth(24 /*Columna Inicio*/, 30.0); //W - Código de Municipio
                archivo.SetColumnWidth(25 /*Columna Inicio*/, 30.0); //X - Región laboral
                archivo.SetColumnWidth(26 /*Columna Inicio*/, 30.0); //Y - Código del Departamento Laboral
                archivo.SetColumnWidth(27 /*Columna Inicio*/, 30.0); //Z - Código del Municipio Laboral
                archivo.SetColumnWidth(28 /*Columna Inicio*/, 30.0); //AA - Sucursal
                archivo.SetColumnWidth(29 /*Columna Inicio*/, 30.0); //AB - Jornada Laboral
                archivo.SetColumnWidth(30 /*Columna Inicio*/, 30.0); //AC - Tipo Salario
                archivo.SetColumnWidth(31 /*Columna Inicio*/, 30.0); //AD - Cantidad horas contratadas
                archivo.SetColumnWidth(32 /*Columna Inicio*/, 30.0); //AE - Unidad medida de horas
                archivo.SetColumnWidth(33 /*Columna Inicio*/, 30.0); //AF - Valor salario contrato
                archivo.SetColumnWidth(34 /*Columna Inicio*/, 30.0); //AG - Tipo de contrato
                archivo.SetColumnWidth(35 /*Columna Inicio*/, 30.0); //AH - Fecha inicio contrato
                archivo.SetColumnWidth(36 /*Columna Inicio*/, 30.0); //AI - Fecha fin contrato
                archivo.SetColumnWidth(37 /*Columna Inicio*/, 30.0); //AJ - Clase de incapacidad EPS
                archivo.SetColumnWidth(38 /*Columna Inicio*/, 30.0); //AK - Días de Incapacidad EPS y/o AT
                archivo.SetColumnWidth(39 /*Columna Inicio*/, 30.0); //AL - Clase de incapacidad AT
                archivo.SetColumnWidth(40 /*Columna Inicio*/, 30.0); //AM - Valor reconocido incapacidades EPS y/o AT
                archivo.SetColumnWidth(41 /*Columna Inicio*/, 30.0); //AN - Días licencia maternidad o paternidad
                archivo.SetColumnWidth(42 /*Columna Inicio*/, 30.0); //AO - Valor reconocido licencia de maternidad y paternidad
                archivo.SetColumnWidth(43 /*Columna Inicio*/, 30.0); //AP - Días de descanso remunerado en cada período de pago
                archivo.SetColumnWidth(44 /*Columna Inicio*/, 30.0); //AQ - Días de vacaciones disfrutadas en cada período de liquidación
                archivo.SetColumnWidth(45 /*Columna Inicio*/, 30.0); //AR - Valor del Salario Integral
                archivo.SetColumnWidth(46 /*Columna Inicio*/, 30.0); //AS - Código del concepto de pago que remunera el salario y sus modalidades
                archivo.SetColumnWidth(47 /*Columna Inicio*/, 30.0); //AT - Valor del concepto de pago E100
                archivo.SetColumnWidth(48 /*Columna Inicio*/, 30.0); //AU - Código del concepto de pago Subsidio de Transporte y primas extralegales (Ver Instructivo)
                archivo.SetColumnWidth(49 /*Columna Inicio*/, 30.0); //AV - Valor del concepto de pago 101
                archivo.SetColumnWidth(50 /*Columna Inicio*/, 30.0); //AW - Código del concepto de pago Horas Extras y Recargos de Ley
                archivo.SetColumnWidth(51 /*Columna Inicio*/, 30.0); //AX - Valor del concepto de pago 102
                archivo.SetColumnWidth(52 /*Columna Inicio*/, 30.0); //AY - Código del concepto de pago Viáticos Salariales y comisiones
                archivo.SetColumnWidth(53 /*Columna Inicio*/, 30.0); //AZ - Valor Viáticos, Salariales y Comisiones
                archivo.SetColumnWidth(54 /*Columna Inicio*/, 30.0); //BA - Código del concepto de pago Viáticos Constitutivos de salario
                archivo.SetColumnWidth(55 /*Columna Inicio*/, 30.0); //BB - Valor Viáticos Constitutivos de salario
                archivo.SetColumnWidth(56 /*Columna Inicio*/, 30.0); //BC - Código del concepto de pago Viáticos No Constitutivos de salario
                archivo.SetColumnWidth(57 /*Columna Inicio*/, 30.0); //BD - Valor Viáticos No Constitutivos de salario
                archivo.SetColumnWidth(58 /*Columna Inicio*/, 30.0); //BE - Código del concepto de pago Auxilio de Cesantías
                archivo.SetColumnWidth(59 /*Columna Inicio*/, 30.0); //BF - Valor Auxilio de Cesantías
                archivo.SetColumnWidth(60 /*Columna Inicio*/, 30.0); //BG - Código del concepto de pago Auxilio de Educación
                archivo.SetColumnWidth(61 /*Columna Inicio*/, 30.0); //BH - Valor Auxilio de Educación
                archivo.SetColumnWidth(62 /*Columna Inicio*/, 30.0); //BI - Código del concepto de pago Cesantías consolidadas
                archivo.SetColumnWidth(63 /*Columna Inicio*/, 30.0); //BJ - Valor Cesantías consolidadas
                archivo.SetColumnWidth(64 /*Columna Inicio*/, 30.0); //BK - Código del concepto de pago Prima Semestral
                archivo.SetColumnWidth(65 /*Columna Inicio*/, 30.0); //BL - Valor Prima Semestral
                archivo.SetColumnWidth(66 /*Columna Inicio*/, 30.0); //BM - Código del concepto de pago Prima Vacaciones
                archivo.SetColumnWidth(67, 30.0); //BN - Valor Prima Vacaciones
                archivo.SetColumnWidth(68, 30.0); //BO - Código del concepto de pago Prima de Navidad
                archivo.SetColumnWidth(69, 30.0); //BP - Valor Prima de Navidad
                archivo.SetColumnWidth(70, 30.0); //BQ - Código del concepto de pago Indemnizaciones o sanciones, legales o convencionales
                archivo.SetColumnWidth(71, 30.0); //BR - Valor Indemnizaciones o sanciones, legales o convencionales
                archivo.SetColumnWidth(72, 30.0); //BS - Código del concepto de pago Bonificaciones o Dádivas no constitutivas de salario
                archivo.SetColumnWidth(73, 30.0); //BT - Valor Bonificaciones o Dádivas
                archivo.SetColumnWidth(74, 30.0); //BU - Código del concepto de pago Dotación
                archivo.SetColumnWidth(75, 30.0); //BV - Valor Dotación
                archivo.SetColumnWidth(76, 30.0); //BW - Código del concepto de pago Cuota monetaria Subsidio de Alimentación
                archivo.SetColumnWidth(77, 30.0); //BX - Valor Cuota monetaria Subsidio de Alimentación
                archivo.SetColumnWidth(78, 30.0); //BY - Código del concepto de pago Apoyo de sostenimiento FP
                archivo.SetColumnWidth(79, 30.0); //BZ - Valor Apoyo de sostenimiento FP
                archivo.SetColumnWidth(80, 30.0); //CA - Código del concepto de pago Apoyo de sostenimiento Aprendices SENA
                archivo.SetColumnWidth(81, 30.0); //CB - Valor Apoyo de sostenimiento Aprendices SENA
                archivo.SetColumnWidth(82, 30.0); //CC - Código del concepto de pago Teletrabajo
                archivo.SetColumnWidth(83, 30.0); //CD - Valor Teletrabajo
                archivo.SetColumnWidth(84, 30.0); //CE - Código del concepto de pago Bonificación por retiro
                archivo.SetColumnWidth(85, 30.0); //CF - Valor Bonificación por retiro
                archivo.SetColumnWidth(86, 30.0); //CG - Código del concepto de pago Indemnización por Accidente o Enfermedad Laboral
                archivo.SetColumnWidth(87, 30.0); //CH - Valor Indemnización por Accidente o Enfermedad Laboral
                archivo.SetColumnWidth(88, 30.0); //CI - Código del concepto de pago Reintegro
                archivo.SetColumnWidth(89, 30.0); //CJ - Valor de Reintegro
                archivo.SetColumnWidth(90, 30.0); //CK - Código del concepto de pago Comisiones
                archivo.SetColumnWidth(91, 30.0); //CL - Valor de Comisiones no constitutiva de salario
                archivo.SetColumnWidth(92, 30.0); //CM - Código del concepto de pago Pago por Honorarios
                archivo.SetColumnWidth(93, 30.0); //CN - Valor Pago por Honorarios
                archivo.SetColumnWidth(94, 30.0); //CO - Código del concepto de pago Pago por Servicios
                archivo.SetColumnWidth(95, 30.0); //CP - Valor del pago por Servicios
                archivo.SetColumnWidth(96, 30.0); //CQ - Código del concepto de Pago por Licencias Realizadas
                archivo.SetColumnWidth(97, 30.0); //CR - Valor de Pago por Licencias Realizadas

                archivo.SetColumnWidth(98, 30.0); //CS - Código del concepto de pago por Bonificaciones y/o Auxilios No constitutivas de salario
                archivo.SetColumnWidth(99, 30.0); //CT - Valor por Bonificaciones y/o Auxilios No constitutivas de salario
                archivo.SetColumnWidth(100, 30.0); //CU - Código del Concepto de Viáticos Salariales
                archivo.SetColumnWidth(101, 30.0); //CV - Valor Viáticos Salariales
                archivo.SetColumnWidth(102, 30.0); //CW - Código del concepto de pago primas extralegales
                archivo.SetColumnWidth(103, 30.0); //CX - Valor del pago por concepto de primas extralegales
                archivo.SetColumnWidth(104, 30.0); //CY - Código del Concepto Pago por Licencias Realizadas No Constitutiva de Salario
                archivo.SetColumnWidth(105, 30.0); //CZ - Valor Pago por Licencias Realizadas No Constitutiva de Salario
                archivo.SetColumnWidth(106, 30.0); //DA - Código del Concepto Pago por Indemnizaciones o sanciones No constitutivo de salario
                archivo.SetColumnWidth(107, 30.0); //DB - Valor por Indemnizaciones o sanciones No constitutivo de salario
                archivo.SetColumnWidth(108, 30.0); //DC - Ajuste al peso
                archivo.SetColumnWidth(109, 30.0); //DD - Pago Salario en Dinero
                archivo.SetColumnWidth(110, 30.0); //DE - Tarifa Aporte Pensión (%)
                archivo.SetColumnWidth(111, 30.0); //DF - IBC Pensión
                archivo.SetColumnWidth(112, 30.0); //DG - IBC Pensión Mora
                archivo.SetColumnWidth(113, 30.0); //DH - Valor Aporte Pensión
                archivo.SetColumnWidth(114, 30.0); //DI - Cotización Voluntaria Pensión Empleado (Valor)
                archivo.SetColumnWidth(115, 30.0); //DJ - Código de Entidad Administradora de Pensiones
                archivo.SetColumnWidth(116, 30.0); //DK - Cotización Voluntaria Pensión Empleador (Valor)
                archivo.SetColumnWidth(117, 30.0); //DL - Valor Total Reintegro Aporte Pensión
                archivo.SetColumnWidth(118, 30.0); //DM - Tarifa Aporte Solidaridad Pensión (%)
                archivo.SetColumnWidth(119, 30.0); //DN - Valor Aporte Solidaridad Pensional
                archivo.SetColumnWidth(120, 30.0); //DO - Tarifa Porcentaje en subcuenta

                archivo.SetColumnWidth(121, 30.0); //DP - IBC Salud
                archivo.SetColumnWidth(122, 30.0); //DQ - IBC Salud Mora
                archivo.SetColumnWidth(123, 30.0); //DR - UPC Adicional en pesos
                archivo.SetColumnWidth(124, 30.0); //DS - Tarifa Aporte Salud(%)
                archivo.SetColumnWidth(125, 30.0); //DT - Valor Aporte Salud
                archivo.SetColumnWidth(126, 30.0); //DU - Código de Entidad de salud 
                archivo.SetColumnWidth(127, 30.0); //DV - Código Categoria Cotizante Trabajadores Independientes
                archivo.SetColumnWidth(128, 30.0); //DW - Valor Aporte Voluntario Entidad Administradora de Salud
                archivo.SetColumnWidth(129, 30.0); //DX - Valor Total Reintegro Aporte Salud

                archivo.SetColumnWidth(130, 30.0); //DY - IBC ARL
                archivo.SetColumnWidth(131, 30.0); //DZ - IBC ARL Mora 
                archivo.SetColumnWidth(132, 30.0); //EA - Tarifa Aporte ARL(%)
                archivo.SetColumnWidth(133, 30.0); //EB - Valor Aporte ARL
                archivo.SetColumnWidth(134, 30.0); //EC - Centro de Trabajo (CT)
                archivo.SetColumnWidth(135, 30.0); //ED - Valor Total Reintegro Aporte ARL

                archivo.SetColumnWidth(136, 30.0); //EE - IBC CCF Pagados
                archivo.SetColumnWidth(137, 30.0); //EF - IBC CCF Mora
                archivo.SetColumnWidth(138, 30.0); //EG - Valor CCF con tarifa 0.4%
                archivo.SetColumnWidth(139, 30.0); //EH - Valor CCF con tarifa 0.6%
                archivo.SetColumnWidth(140, 30.0); //EI - Valor CCF cuota monetaria Subsidio de Alimentación
                archivo.SetColumnWidth(141, 30.0); //EJ - Código Caja de Compensación
                archivo.SetColumnWidth(142, 30.0); //EK - Valor Total Reintegro Aporte CCF

                archivo.SetColumnWidth(143, 30.0); //EL - IBC SENA
                archivo.SetColumnWidth(144, 30.0); //EM - Número de trabajadores 15 a 16 años
                archivo.SetColumnWidth(145, 30.0); //EN - Valor aporte con tarifa 2%
                archivo.SetColumnWidth(146, 30.0); //EO - Valor SENA exonerado de aporte
                archivo.SetColumnWidth(147, 30.0); //EP - IBC ICBF
                archivo.SetColumnWidth(148, 30.0); //EQ - Número de trabajadores 15 a 16 años
                archivo.SetColumnWidth(149, 30.0); //ER - Valor aporte con tarifa 3%
                archivo.SetColumnWidth(150, 30.0); //ES - Valor ICBF exonerado de aporte
                archivo.SetColumnWidth(151, 30.0); //ET - IBC Fondo de Solidaridad
                archivo.SetColumnWidth(152, 30.0); //EU - Valor Pago Aporte Fondo Solidaridad

                archivo.SetColumnWidth(153, 30.0); //EV - Tarifa Aportes Voluntarios Obligatorios (%)
                archivo.SetColumnWidth(154, 30.0); //EW - Aportes voluntarios 
                archivo.SetColumnWidth(155, 30.0); //EX - Aportes obligatorios con destino a cuentas de ahorro para el fomento a la construcción
                archivo.SetColumnWidth(156, 30.0); //EY - Aportes obligatorios con destino al pago de aportes a pensiones
                archivo.SetColumnWidth(157, 30.0); //EZ - Descripción de Aportes Voluntarios
                archivo.SetColumnWidth(158, 30.0); //FA - Número de Emisión del título JUCAF
                archivo.SetColumnWidth(159, 30.0); //FB - Número de referencia del aporte al título JUCAF
                archivo.SetColumnWidth(160, 30.0); //FC - Valor capital del título
                archivo.SetColumnWidth(161, 30.0); //FD - Fecha de suscripción del título JUCAF
                archivo.SetColumnWidth(162, 30.0); //FE - Fecha de redención del título JUCAF
                archivo.SetColumnWidth(163, 30.0); //FF - Número del Bono Pensional 
                archivo.SetColumnWidth(164, 30.0); //FG - Tipo de Documento de la Entidad Emisora del BP     
                archivo.SetColumnWidth(165, 30.0); //FH - Número de Documento de la Entidad Emisora del BP
                archivo.SetColumnWidth(166, 30.0); //FI - Código del Patrimonio Autónomo     
                archivo.SetColumnWidth(167, 30.0); //FJ - Tipo de redención del BP   
                archivo.SetColumnWidth(168, 30.0); //FK - Código de la AFP donde se entrega el bono    
                archivo.SetColumnWidth(169, 30.0); //FL - Tipo de Documento de la AFP donde se entrega el bono
                archivo.SetColumnWidth(170, 30.0); //FM - Número de Documento de la AFP donde se entrega el bono
                archivo.SetColumnWidth(171, 30.0); //FN - Fecha de emisión del Bono Pensional 
                archivo.SetColumnWidth(172, 30.0); //FO - Valor del Bono Pensional o CETIL

                //Inicio - estilo para los titulos 1 y 2 de la hoja, porque son merge de columnas

                //Color de las filas del  merge a señalar
                archivo.SetCellStyle(8 /*Fila Inicio*/, 2 /*Columna Inico*/, 8 /*Fila Final*/, 172 /*Columna Final*/, styleTitulos);

                //es inico en columna merge termina en columna
                archivo.MergeWorksheetCells(8 /*Fila Inicio*/, 2 /*Columna Inico*/, 8 /*Fila Final*/, 172 /*Columna Final*/);
                //Fin

                //Inicio - estilo para los titulos 3 y 4 de la hoja a señalar
                archivo.SetCellStyle(9 /*Fila Inicio*/, 3 /*Columna Inico*/, 9 /*Fila Final*/, 172 /*Columna Final*/, styleTitulos);
                archivo.SetCellStyle(10 /*Fila Inicio*/, 3 /*Columna Inico*/, 10 /*Fila Final*/, 172 /*Columna Final*/, styleTitulos);
                //Fin
            }
        }

        /// <summary>
        /// Detalle UGPP archivo V5 Nomina
        /// </summary>
        /// <param name="archivo"></param>
        public static void EstiloCellDetalle(SLDocument archivo)
        {
            SLStyle styleTitulos = new SLStyle();
            styleTitulos.SetVerticalAlignment(VerticalAlignmentValues.Center);
            styleTitulos.SetHorizontalAlignment(HorizontalAlignmentValues.Center);
            styleTitulos.Font.FontSize = 10;
            styleTitulos.Font.FontName = "Arial";
            styleTitulos.Font.FontColor = Color.Black;
            styleTitulos.Font.Bold = false;
            styleTitulos.Border.Outline = true;
            styleTitulos.Border.SetLeftBorder(BorderStyleValues.Thin, SLThemeColorIndexValues.Dark1Color);
            styleTitulos.Border.SetRightBorder(BorderStyleValues.Thin, SLThemeColorIndexValues.Dark1Color);
            styleTitulos.Border.SetTopBorder(BorderStyleValues.Thin, SLThemeColorIndexValues.Dark1Color);
            styleTitulos.Border.SetBottomBorder(BorderStyleValues.Thin, SLThemeColorIndexValues.Dark1Color);

        }

        /// <summary>
        /// Detalle UGPP archivo V5 Aportes
        /// </summary>
        /// <param name="archivo"></param>
        /// <param name="_InfoDatosAportanteLista"></param>
        public void DetalleAporte(SLDocument archivo, List<InfoDatosAportante_M> _InfoDatosAportanteLista)
        {
            // Detail rows start right below the two header rows (9 and 10).
            int xfilaDetalle = 11;
            int xiNumColumDetalle = 1;

            // Row 9 holds the field position codes as text, and row 10 holds the field names, both
            // in columns C to H to match the page 1 styling.
            archivo.SetCellValue(9 /*Fila*/, 1 /*Columna*/, "-");
            archivo.SetCellValue(9 /*Fila*/, 3 /*Columna*/, "4");
            archivo.SetCellValue(9 /*Fila*/, 4 /*Columna*/, "8");
            archivo.SetCellValue(9 /*Fila*/, 5 /*Columna*/, "12");
            archivo.SetCellValue(9 /*Fila*/, 6 /*Columna*/, "16");
            archivo.SetCellValue(9 /*Fila*/, 7 /*Columna*/, "20");
            archivo.SetCellValue(9 /*Fila*/, 8 /*Columna*/, "28");

            archivo.SetCellValue(10 /*Fila*/, 1 /*Columna*/, "-");
            archivo.SetCellValue(10 /*Fila*/, 3 /*Columna*/, "TIPO DOCUMENTO APORTANTE");
            archivo.SetCellValue(10 /*Fila*/, 4 /*Columna*/, "NÚMERO DOCUMENTO APORTANTE");
            archivo.SetCellValue(10 /*Fila*/, 5 /*Columna*/, "RAZÓN SOCIAL");
            archivo.SetCellValue(10 /*Fila*/, 6 /*Columna*/, "NATURALEZA JURÍDICA");
            archivo.SetCellValue(10 /*Fila*/, 7 /*Columna*/, "TIPO DE APORTANTE");
            archivo.SetCellValue(10 /*Fila*/, 8 /*Columna*/, "SUJETO PASIVO DEL IMPUESTO SOBRE LA RENTA PARA LA EQUIDAD CREE");

            // A null list leaves only the header rows. A null entry inside the list throws
            // NullReferenceException when its properties are read.
            if (_InfoDatosAportanteLista != null)
            {
                foreach (InfoDatosAportante_M dato in _InfoDatosAportanteLista)
                {
                    // Column A gets the numeric consecutive and column B the same number as text.
                    // For example, the third item goes to row 13 with A13 = 3 and B13 = "FILA_3".
                    archivo.SetCellValue(xfilaDetalle /*Fila*/, 1 /*Columna*/, xiNumColumDetalle);
                    archivo.SetCellValue(xfilaDetalle /*Fila*/, 2 /*Columna*/, "FILA_" + xiNumColumDetalle.ToString());
                    archivo.SetCellValue(xfilaDetalle /*Fila*/, 3 /*Columna*/, dato.TipoDocumentoAportante);
                    archivo.SetCellValue(xfilaDetalle /*Fila*/, 4 /*Columna*/, dato.NumDocumentoAportante);
                    archivo.SetCellValue(xfilaDetalle /*Fila*/, 5 /*Columna*/, dato.RazonSocial);
                    archivo.SetCellValue(xfilaDetalle /*Fila*/, 6 /*Columna*/, dato.NaturalezaJuridica);
                    archivo.SetCellValue(xfilaDetalle /*Fila*/, 7 /*Columna*/, dato.TipoAportante);
                    archivo.SetCellValue(xfilaDetalle /*Fila*/, 8 /*Columna*/, dato.Sujeto);

                    xfilaDetalle = xfilaDetalle + 1;
                    xiNumColumDetalle = xiNumColumDetalle + 1;
                }
            }
        }
        #endregion

        /// <summary>
        /// Detalle UGPP archivo V5 Concepto pago cooperativas
        /// </summary>
        /// <param name="archivo"></param>
        /// <param name="InfoDatosConceptosLista"></param>
        public void DetalleConceptos(SLDocument archivo, List<InfoDatosConceptos_M> InfoDatosConceptosLista)
        {
            //Fila inicial
            int xfilaDetalleCon = 11;

            //Número conseutivo
            int xiNumColumDetalleCon = 1;

            //Consecutivo fila
            int xcontadorCon = 11;

            //Número conseutivo
            int xiNumColumDetalleCon2 = 1;

            // These four values carry the previous item's state into the next iteration. Empty
            // strings mark that no item has been seen yet.
            string codConcepto = string.Empty;
            string Concepto = string.Empty;
            string xCuentaCont = string.Empty;
            string CodCuenta2 = string.Empty;

            archivo.SetCellValue(9 /*Fila*/, 1 /*Columna*/, "-");
            archivo.SetCellValue(9 /*Fila*/, 3 /*Columna*/, "4");
            archivo.SetCellValue(9 /*Fila*/, 4 /*Columna*/, "8");
            archivo.SetCellValue(9 /*Fila*/, 5 /*Columna*/, "12");
            // Codes 19 and 20 sit over TIPO PAGO and CLASIFICACION, written as text like the rest
            // of row 9.
            archivo.SetCellValue(9 /*Fila*/, 6 /*Columna*/, "19"); // Tipo pago
            archivo.SetCellValue(9 /*Fila*/, 7 /*Columna*/, "20"); // Clasificación

            archivo.SetCellValue(10 /*Fila*/, 1 /*Columna*/, "");
            archivo.SetCellValue(10 /*Fila*/, 3 /*Columna*/, "CONCEPTO");
            archivo.SetCellValue(10 /*Fila*/, 4 /*Columna*/, "NOMBRE CONCEPTO");
            archivo.SetCellValue(10 /*Fila*/, 5 /*Columna*/, "CUENTA CONTABLE");
            archivo.SetCellValue(10 /*Fila*/, 6 /*Columna*/, "TIPO PAGO");
            archivo.SetCellValue(10 /*Fila*/, 7 /*Columna*/, "CLASIFICACION TP NO SALARIAL");

            if (InfoDatosConceptosLista != null)
            {
                foreach (InfoDatosConceptos_M dato in InfoDatosConceptosLista)
                {
                    // Only the immediately preceding item is compared, so concepts sharing a
                    // NomConcepto are merged only when they are adjacent in the list. The caller's
                    // ordering decides the grouping.
                    if (codConcepto != string.Empty && Concepto == dato.NomConcepto)
                    {
                        // The filter never reads its element x, and its code test is always true,
                        // so it only checks that this item's account differs from the previous
                        // item's (CodCuenta2). Enumerating the CodConcepto string yields its
                        // characters, so an empty code means no pass, and the break below limits
                        // the body to one pass. The block therefore acts as a single conditional.
                        foreach (var item in dato.CodConcepto.Where(x => dato.NomConcepto == Concepto && ((dato.CodConcepto == codConcepto) || (dato.CodConcepto != codConcepto)) && (dato.CuentaContable != CodCuenta2)))
                        {
                            // Contains is a substring test on the joined text. An account whose
                            // text already appears inside the list, including inside a longer
                            // account, is not appended again. A null CuentaContable throws
                            // ArgumentNullException here.
                            if (!xCuentaCont.Contains(dato.CuentaContable))
                            {
                                xCuentaCont = xCuentaCont + ";" + dato.CuentaContable;
                            }

                            // When the current row equals xcontadorCon, the row and both
                            // consecutive numbers step back by one, so the merged list is written
                            // one row up.
                            if (xfilaDetalleCon == xcontadorCon)
                            {
                                xfilaDetalleCon = xfilaDetalleCon - 1;
                                xiNumColumDetalleCon = xiNumColumDetalleCon - 1;
                                xiNumColumDetalleCon2 = xiNumColumDetalleCon2 - 1;
                            }

                            // Only columns B, C and E are rewritten here. Columns A, D, F and G
                            // keep whatever the else branch last wrote on that row.
                            archivo.SetCellValue(xfilaDetalleCon /*Fila*/, 2 /*Columna*/, "FILA_" + xiNumColumDetalleCon2.ToString());
                            archivo.SetCellValue(xfilaDetalleCon /*Fila*/, 3 /*Columna*/, "CONCEPTO " + xiNumColumDetalleCon2);

                            archivo.SetCellValue(xfilaDetalleCon /*Fila*/, 5 /*Columna*/, xCuentaCont);

                            // Stops after the first pass, so one item adds at most one account to
                            // the list.
                            break;
                        }
                    }
                    else
                    {
                        // xfilaDetalleCon is compared with xcontadorCon, which starts at 11
                        // and grows only when a row is finished. While it is smaller, a new group
                        // moves to the next row and starts a fresh account list.
                        if (xfilaDetalleCon < xcontadorCon)
                        {
                            xfilaDetalleCon = xfilaDetalleCon + 1;
                            xiNumColumDetalleCon = xiNumColumDetalleCon + 1;
                            xiNumColumDetalleCon2 = xiNumColumDetalleCon2 + 1;
                            xCuentaCont = string.Empty;
                        }

                        archivo.SetCellValue(xfilaDetalleCon /*Fila*/, 1 /*Columna*/, xiNumColumDetalleCon);
                        archivo.SetCellValue(xfilaDetalleCon /*Fila*/, 2 /*Columna*/, "FILA_" + xiNumColumDetalleCon2.ToString());
                        archivo.SetCellValue(xfilaDetalleCon /*Fila*/, 2 /*Columna*/, "FILA_" + xiNumColumDetalleCon2.ToString());
                        // Column C carries a generated "CONCEPTO n" label built from the
                        // consecutive number, not dato.CodConcepto.
                        archivo.SetCellValue(xfilaDetalleCon /*Fila*/, 3 /*Columna*/, "CONCEPTO " + xiNumColumDetalleCon2);
                        archivo.SetCellValue(xfilaDetalleCon /*Fila*/, 4 /*Columna*/, dato.NomConcepto);
                        archivo.SetCellValue(xfilaDetalleCon /*Fila*/, 5 /*Columna*/, dato.CuentaContable);
                        archivo.SetCellValue(xfilaDetalleCon /*Fila*/, 6 /*Columna*/, dato.TipoPago);
                        archivo.SetCellValue(xfilaDetalleCon /*Fila*/, 7 /*Columna*/, dato.Clasificacion);


                        // Because of the branch taken, this is true unless both the code and the
                        // name equal the previous item's. When it is false, the counters stay put
                        // and the next item's write lands on the same row.
                        if (dato.CodConcepto != codConcepto || (dato.CodConcepto == codConcepto && Concepto != dato.NomConcepto))
                        {
                            xfilaDetalleCon = xfilaDetalleCon + 1;
                            xiNumColumDetalleCon = xiNumColumDetalleCon + 1;
                            xcontadorCon = xcontadorCon + 1;
                            xiNumColumDetalleCon2 = xiNumColumDetalleCon2 + 1;
                        }
                    }

                    // Remembering the previous account lets an adjacent item that repeats the same
                    // account skip the merge block entirely.
                    CodCuenta2 = dato.CuentaContable;

                    // Until a second account has been joined with ';', the list is reset to the
                    // current item's account. Accumulation therefore starts only once a group
                    // gains a distinct account. After that it persists until the else branch
                    // clears it before a new row.
                    if (!xCuentaCont.Contains(";"))
                    {
                        xCuentaCont = dato.CuentaContable;
                    }

                    codConcepto = dato.CodConcepto;
                    Concepto = dato.NomConcepto;
                }
            }
        }
    }
}
