/*
 * Writes a payroll detail table into the currently selected worksheet of a SpreadsheetLight
 * document. Row 9 gets a text code above each column and row 10 gets readable headers. Each entry
 * of InfoDatosNominaLista then gets one data row, starting at row 11. Columns 1 to 38 come
 * straight from the entry's properties. Columns 39 onward are looked up in a DataTable that
 * PrepararSentencia returns for that entry, with one column per distinct concept name of
 * InfoDatosConceptoLista, in the order the names first appear. The method only sets cells and
 * saves nothing, so the caller has to save the document afterwards to keep the output.
 */
using Newtonsoft.Json.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.CL.Modelo;
using EvbeLio.HG.Modelo;
using SpreadsheetLight;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace EvbeLio.Rpt.CL
{
    public partial class UgppArchivoV5 : BaseBD, EVROLIN.HG.Proceso.IArchivosPLanos
    {
        /// <summary>
        /// Every SetCellValue call goes to the worksheet the document currently has selected, so
        /// the caller must select the target sheet before calling. Fechaini and FechaFin are only
        /// passed through to PrepararSentencia, unchanged, once per entry. If InfoDatosNominaLista
        /// is null, only header rows 9 and 10 are written. If InfoDatosConceptoLista is null, the
        /// data rows are still written, but their concept columns are left untouched rather than
        /// filled with zero. The method returns nothing, and any parse or cast failure inside the
        /// loop stops it after rows already written.
        /// </summary>
        public void DetalleNomina(SLDocument archivo, List<InfoDatosNomina_M> InfoDatosNominaLista, List<InfoDatosConceptos_M> InfoDatosConceptoLista, DateTime Fechaini, DateTime FechaFin)
        {

            // Base column of the concept block. Row 10 heads column 39 with CONCEPTO 1, so the
            // concept at index k of the grouped names lands in column j + k. For example, index 0
            // goes to column 39 and index 5 goes to column 44. The per-row block only adds fixed
            // offsets to j and never assigns it, so every data row uses the same layout.
            int j = 39;
            // The current output row. It starts at 11, directly under the code row 9 and the
            // header row 10, and moves down by one after each entry. It therefore always equals
            // Correlativo + 10: the first entry fills row 11 and the fourth fills row 14.
            int Fila = 11;
            // One-based running number written into columns 1 and 2 of each data row. It counts
            // entries in list order, not distinct employees, so an employee listed twice gets two
            // numbers.
            int Correlativo = 1;
            // Index into the grouped concept names for the row being written. It is advanced after
            // every concept cell and set back to 0 once each row is finished. Because of that
            // reset, every row starts again with the first concept name in column 39 instead of
            // continuing where the previous row stopped.
            int Concepto = 0;

            // Row 9 receives a fixed code above every column from 3 to 172. Each code is passed as
            // a string, so SpreadsheetLight stores it as a text cell, not a number. Columns 1 and
            // 2 of this row are never written, and the data rows below never refer to these cells.
            archivo.SetCellValue(9, 3, "8");
            archivo.SetCellValue(9, 4, "12");
            archivo.SetCellValue(9, 5, "16");
            archivo.SetCellValue(9, 6, "24");
            archivo.SetCellValue(9, 7, "28");
            archivo.SetCellValue(9, 8, "32");
            archivo.SetCellValue(9, 9, "36");
            archivo.SetCellValue(9, 10, "40");
            archivo.SetCellValue(9, 11, "52");
            archivo.SetCellValue(9, 12, "56");
            archivo.SetCellValue(9, 13, "60");
            archivo.SetCellValue(9, 14, "64");
            archivo.SetCellValue(9, 15, "68");
            archivo.SetCellValue(9, 16, "72");
            archivo.SetCellValue(9, 17, "76");
            archivo.SetCellValue(9, 18, "80");
            archivo.SetCellValue(9, 19, "84");
            archivo.SetCellValue(9, 20, "88");
            archivo.SetCellValue(9, 21, "92");
            archivo.SetCellValue(9, 22, "96");
            archivo.SetCellValue(9, 23, "100");
            archivo.SetCellValue(9, 24, "104");
            archivo.SetCellValue(9, 25, "108");
            archivo.SetCellValue(9, 26, "112");
            archivo.SetCellValue(9, 27, "116");
            archivo.SetCellValue(9, 28, "120");
            archivo.SetCellValue(9, 29, "124");
            archivo.SetCellValue(9, 30, "128");
            archivo.SetCellValue(9, 31, "132");
            archivo.SetCellValue(9, 32, "136");
            archivo.SetCellValue(9, 33, "140");
            archivo.SetCellValue(9, 34, "144");
            archivo.SetCellValue(9, 35, "148");
            archivo.SetCellValue(9, 36, "152");
            archivo.SetCellValue(9, 37, "156");
            archivo.SetCellValue(9, 38, "184");
            archivo.SetCellValue(9, 39, "276");
            archivo.SetCellValue(9, 40, "280");
            archivo.SetCellValue(9, 41, "284");
            archivo.SetCellValue(9, 42, "288");
            archivo.SetCellValue(9, 43, "292");
            archivo.SetCellValue(9, 44, "296");
            archivo.SetCellValue(9, 45, "300");
            archivo.SetCellValue(9, 46, "304");
            archivo.SetCellValue(9, 47, "308");
            archivo.SetCellValue(9, 48, "312");
            archivo.SetCellValue(9, 49, "316");
            archivo.SetCellValue(9, 50, "320");
            archivo.SetCellValue(9, 51, "324");
            archivo.SetCellValue(9, 52, "328");
            archivo.SetCellValue(9, 53, "332");
            archivo.SetCellValue(9, 54, "336");
            archivo.SetCellValue(9, 55, "340");
            archivo.SetCellValue(9, 56, "344");
            archivo.SetCellValue(9, 57, "348");
            archivo.SetCellValue(9, 58, "352");
            archivo.SetCellValue(9, 59, "356");
            archivo.SetCellValue(9, 60, "360");
            archivo.SetCellValue(9, 61, "364");
            archivo.SetCellValue(9, 62, "368");
            archivo.SetCellValue(9, 63, "372");
            archivo.SetCellValue(9, 64, "376");
            archivo.SetCellValue(9, 65, "380");
            archivo.SetCellValue(9, 66, "404");
            archivo.SetCellValue(9, 67, "408");
            archivo.SetCellValue(9, 68, "412");
            archivo.SetCellValue(9, 69, "416");
            archivo.SetCellValue(9, 70, "420");
            archivo.SetCellValue(9, 71, "424");
            archivo.SetCellValue(9, 72, "428");
            archivo.SetCellValue(9, 73, "432");
            archivo.SetCellValue(9, 74, "436");
            archivo.SetCellValue(9, 75, "440");
            archivo.SetCellValue(9, 76, "444");
            archivo.SetCellValue(9, 77, "448");
            archivo.SetCellValue(9, 78, "452");
            archivo.SetCellValue(9, 79, "456");
            archivo.SetCellValue(9, 80, "460");
            archivo.SetCellValue(9, 81, "464");
            archivo.SetCellValue(9, 82, "468");
            archivo.SetCellValue(9, 83, "472");
            archivo.SetCellValue(9, 84, "476");
            archivo.SetCellValue(9, 85, "480");
            archivo.SetCellValue(9, 86, "484");
            archivo.SetCellValue(9, 87, "488");
            archivo.SetCellValue(9, 88, "492");
            archivo.SetCellValue(9, 89, "496");
            archivo.SetCellValue(9, 90, "500");
            archivo.SetCellValue(9, 91, "504");
            archivo.SetCellValue(9, 92, "508");
            archivo.SetCellValue(9, 93, "512");
            archivo.SetCellValue(9, 94, "516");
            archivo.SetCellValue(9, 95, "520");
            archivo.SetCellValue(9, 96, "524");
            archivo.SetCellValue(9, 97, "528");
            archivo.SetCellValue(9, 98, "532");
            archivo.SetCellValue(9, 99, "536");
            archivo.SetCellValue(9, 100, "540");
            archivo.SetCellValue(9, 101, "544");
            archivo.SetCellValue(9, 102, "548");
            archivo.SetCellValue(9, 103, "552");
            archivo.SetCellValue(9, 104, "556");
            archivo.SetCellValue(9, 105, "560");
            archivo.SetCellValue(9, 106, "564");
            archivo.SetCellValue(9, 107, "568");
            archivo.SetCellValue(9, 108, "572");
            archivo.SetCellValue(9, 109, "576");
            archivo.SetCellValue(9, 110, "580");
            archivo.SetCellValue(9, 111, "584");
            archivo.SetCellValue(9, 112, "588");
            archivo.SetCellValue(9, 113, "592");
            archivo.SetCellValue(9, 114, "596");
            archivo.SetCellValue(9, 115, "600");
            archivo.SetCellValue(9, 116, "604");
            archivo.SetCellValue(9, 117, "608");
            archivo.SetCellValue(9, 118, "612");
            archivo.SetCellValue(9, 119, "616");
            archivo.SetCellValue(9, 120, "620");
            archivo.SetCellValue(9, 121, "624");
            archivo.SetCellValue(9, 122, "628");
            archivo.SetCellValue(9, 123, "632");
            archivo.SetCellValue(9, 124, "636");
            archivo.SetCellValue(9, 125, "640");
            archivo.SetCellValue(9, 126, "644");
            archivo.SetCellValue(9, 127, "648");
            archivo.SetCellValue(9, 128, "652");
            archivo.SetCellValue(9, 129, "656");
            archivo.SetCellValue(9, 130, "660");
            archivo.SetCellValue(9, 131, "664");
            archivo.SetCellValue(9, 132, "668");
            archivo.SetCellValue(9, 133, "672");
            archivo.SetCellValue(9, 134, "676");
            archivo.SetCellValue(9, 135, "680");
            archivo.SetCellValue(9, 136, "684");
            archivo.SetCellValue(9, 137, "688");
            archivo.SetCellValue(9, 138, "692");
            archivo.SetCellValue(9, 139, "696");
            archivo.SetCellValue(9, 140, "700");
            archivo.SetCellValue(9, 141, "704");
            archivo.SetCellValue(9, 142, "708");
            archivo.SetCellValue(9, 143, "712");
            archivo.SetCellValue(9, 144, "716");
            archivo.SetCellValue(9, 145, "720");
            archivo.SetCellValue(9, 146, "724");
            archivo.SetCellValue(9, 147, "728");
            archivo.SetCellValue(9, 148, "732");
            archivo.SetCellValue(9, 149, "736");
            archivo.SetCellValue(9, 150, "740");
            archivo.SetCellValue(9, 151, "744");
            archivo.SetCellValue(9, 152, "748");
            archivo.SetCellValue(9, 153, "752");
            archivo.SetCellValue(9, 154, "756");
            archivo.SetCellValue(9, 155, "752");
            archivo.SetCellValue(9, 156, "756");
            archivo.SetCellValue(9, 147, "760");
            archivo.SetCellValue(9, 148, "764");
            archivo.SetCellValue(9, 149, "768");
            archivo.SetCellValue(9, 150, "772");
            archivo.SetCellValue(9, 151, "776");
            archivo.SetCellValue(9, 152, "780");
            archivo.SetCellValue(9, 153, "782");
            archivo.SetCellValue(9, 154, "784");
            archivo.SetCellValue(9, 155, "788");
            archivo.SetCellValue(9, 156, "792");
            archivo.SetCellValue(9, 150, "796");
            archivo.SetCellValue(9, 151, "800");
            archivo.SetCellValue(9, 152, "804");
            archivo.SetCellValue(9, 153, "808");
            archivo.SetCellValue(9, 154, "812");
            archivo.SetCellValue(9, 156, "820");
            archivo.SetCellValue(9, 148, "824");
            archivo.SetCellValue(9, 149, "828");
            archivo.SetCellValue(9, 150, "832");
            archivo.SetCellValue(9, 151, "836");
            archivo.SetCellValue(9, 152, "840");
            archivo.SetCellValue(9, 153, "844");
            archivo.SetCellValue(9, 154, "848");
            archivo.SetCellValue(9, 155, "852");
            archivo.SetCellValue(9, 156, "856");
            archivo.SetCellValue(9, 150, "860");
            archivo.SetCellValue(9, 151, "864");
            archivo.SetCellValue(9, 152, "868");
            archivo.SetCellValue(9, 153, "872");
            archivo.SetCellValue(9, 154, "876");
            archivo.SetCellValue(9, 155, "880");
            archivo.SetCellValue(9, 156, "884");
            archivo.SetCellValue(9, 157, "888");
            archivo.SetCellValue(9, 158, "892");
            archivo.SetCellValue(9, 159, "896");
            archivo.SetCellValue(9, 160, "900");
            archivo.SetCellValue(9, 161, "904");
            archivo.SetCellValue(9, 162, "908");
            archivo.SetCellValue(9, 163, "912");
            archivo.SetCellValue(9, 164, "916");
            archivo.SetCellValue(9, 165, "920");
            archivo.SetCellValue(9, 166, "924");
            archivo.SetCellValue(9, 167, "928");
            archivo.SetCellValue(9, 168, "932");
            archivo.SetCellValue(9, 169, "936");
            archivo.SetCellValue(9, 170, "940");
            archivo.SetCellValue(9, 171, "944");
            archivo.SetCellValue(9, 172, "948");
            // Row 10 carries the readable headers. Column 1 gets a dash and column 2 stays empty.
            // The matching data cells below hold the running number and its FILA_ label.
            archivo.SetCellValue(10, 1, "-");
            // Headers for columns 3 to 38 follow the same order as the entry properties written
            // into each data row further down. Moving or inserting a column means changing three
            // places together so they stay aligned: this header list, the code row 9 above, and
            // the per-row block in the loop.
            archivo.SetCellValue(10, 3, "TIPO COTIZANTE");
            archivo.SetCellValue(10, 4, "SUBTIPO COTIZANTE");
            archivo.SetCellValue(10, 5, "CONDICIÓN ESPECIAL EMPRESA");
            archivo.SetCellValue(10, 6, "EXTRANJERO NO OBLIGADO A COTIZAR PENSIÓN");
            archivo.SetCellValue(10, 7, "COLOMBIANO EN EL EXTERIOR");
            archivo.SetCellValue(10, 8, "ACTIVIDAD ALTO RIESGO PENSIÓN");
            archivo.SetCellValue(10, 9, "TIPO DOCUMENTO ACTUAL DEL COTIZANTE");
            archivo.SetCellValue(10, 10, "NÚMERO DOCUMENTO ACTUAL DEL COTIZANTE");
            archivo.SetCellValue(10, 11, "NOMBRE COTIZANTE");
            archivo.SetCellValue(10, 12, "CARGO DEL TRABAJADOR O ASOCIADO");
            archivo.SetCellValue(10, 13, "AÑO");
            archivo.SetCellValue(10, 14, "MES");
            archivo.SetCellValue(10, 15, "SALARIO INTEGRAL");
            archivo.SetCellValue(10, 16, "NOVEDAD INCAPACIDAD");
            archivo.SetCellValue(10, 17, "NOVEDAD LIC. MATERNIDAD O PATERNIDAD");
            archivo.SetCellValue(10, 18, "NOVEDAD DE PERMISO O LICENCIA REMUNERADA");
            archivo.SetCellValue(10, 19, "NOVEDAD DE SUSPENSIÓN");
            archivo.SetCellValue(10, 20, "NOVEDAD VACACIONES");
            archivo.SetCellValue(10, 21, "NÚMERO DÍAS TRABAJADOS EN EL MES");
            archivo.SetCellValue(10, 22, "NÚMERO DÍAS INCAPACIDADES EN EL MES");
            archivo.SetCellValue(10, 23, "NÚMERO DÍAS LICENCIA DE MATERNIDAD O PATERNIDAD");
            archivo.SetCellValue(10, 24, "NÚMERO DÍAS DE PERMISO O LICENCIA REMUNERADAS EN EL MES");
            archivo.SetCellValue(10, 25, "NÚMERO DÍAS DE SUSPENSIÓN, PERMISO O LICENCIA  NO REMUNERADAS EN EL MES");
            archivo.SetCellValue(10, 26, "NÚMERO DE DÍAS VACACIONES DISFRUTADAS EN EL MES O DESCANSO ANUAL REMUNERADO");
            archivo.SetCellValue(10, 27, "NÚMERO DÍAS DE HUELGA LEGALMENTE DECLARADA");
            archivo.SetCellValue(10, 28, "TOTAL DÍAS REPORTADOS EN EL MES");
            archivo.SetCellValue(10, 29, "INGRESO");
            archivo.SetCellValue(10, 30, "FECHA ING");
            archivo.SetCellValue(10, 31, "RETIRO");
            archivo.SetCellValue(10, 32, "FECHA RET");
            archivo.SetCellValue(10, 33, "FECHA DE INICIO DE VACACIONES");
            archivo.SetCellValue(10, 34, "FECHA TERMINACIÓN DE VACACIONES");
            archivo.SetCellValue(10, 35, "FECHA INICIO PERMISO O LICENCIA REMUNERADA");
            archivo.SetCellValue(10, 36, "FECHA INICIO SUSPENSIÓN, PERMISO O LICENCIA NO REMUNERADA");
            archivo.SetCellValue(10, 37, "FECHA INICIO HUELGA LEGALMENTE DECLARADA");
            archivo.SetCellValue(10, 38, "OBSERVACIONES APORTANTE");
            // Columns 39 to 172 are labelled CONCEPTO 1 to CONCEPTO 134, with header n in column
            // 38 + n. The label only gives a position. Which concept name ends up under it is
            // decided at run time by the order of names in InfoDatosConceptoLista, not by anything
            // written here.
            archivo.SetCellValue(10, 39, "CONCEPTO 1");
            archivo.SetCellValue(10, 40, "CONCEPTO 2");
            archivo.SetCellValue(10, 41, "CONCEPTO 3");
            archivo.SetCellValue(10, 42, "CONCEPTO 4");
            archivo.SetCellValue(10, 43, "CONCEPTO 5");
            archivo.SetCellValue(10, 44, "CONCEPTO 6");
            archivo.SetCellValue(10, 45, "CONCEPTO 7");
            archivo.SetCellValue(10, 46, "CONCEPTO 8");
            archivo.SetCellValue(10, 47, "CONCEPTO 9");
            archivo.SetCellValue(10, 48, "CONCEPTO 10");
            archivo.SetCellValue(10, 49, "CONCEPTO 11");
            archivo.SetCellValue(10, 50, "CONCEPTO 12");
            archivo.SetCellValue(10, 51, "CONCEPTO 13");
            archivo.SetCellValue(10, 52, "CONCEPTO 14");
            archivo.SetCellValue(10, 53, "CONCEPTO 15");
            archivo.SetCellValue(10, 54, "CONCEPTO 16");
            archivo.SetCellValue(10, 55, "CONCEPTO 17");
            archivo.SetCellValue(10, 56, "CONCEPTO 18");
            archivo.SetCellValue(10, 57, "CONCEPTO 19");
            archivo.SetCellValue(10, 58, "CONCEPTO 20");
            archivo.SetCellValue(10, 59, "CONCEPTO 21");
            archivo.SetCellValue(10, 60, "CONCEPTO 22");
            archivo.SetCellValue(10, 61, "CONCEPTO 23");
            archivo.SetCellValue(10, 62, "CONCEPTO 24");
            archivo.SetCellValue(10, 63, "CONCEPTO 25");
            archivo.SetCellValue(10, 64, "CONCEPTO 26");
            archivo.SetCellValue(10, 65, "CONCEPTO 27");
            archivo.SetCellValue(10, 66, "CONCEPTO 28");
            archivo.SetCellValue(10, 67, "CONCEPTO 29");
            archivo.SetCellValue(10, 68, "CONCEPTO 30");
            archivo.SetCellValue(10, 69, "CONCEPTO 31");
            archivo.SetCellValue(10, 70, "CONCEPTO 32");
            archivo.SetCellValue(10, 71, "CONCEPTO 33");
            archivo.SetCellValue(10, 72, "CONCEPTO 34");
            archivo.SetCellValue(10, 73, "CONCEPTO 35");
            archivo.SetCellValue(10, 74, "CONCEPTO 36");
            archivo.SetCellValue(10, 75, "CONCEPTO 37");
            archivo.SetCellValue(10, 76, "CONCEPTO 38");
            archivo.SetCellValue(10, 77, "CONCEPTO 39");
            archivo.SetCellValue(10, 78, "CONCEPTO 40");
            archivo.SetCellValue(10, 79, "CONCEPTO 41");
            archivo.SetCellValue(10, 80, "CONCEPTO 42");
            archivo.SetCellValue(10, 81, "CONCEPTO 43");
            archivo.SetCellValue(10, 82, "CONCEPTO 44");
            archivo.SetCellValue(10, 83, "CONCEPTO 45");
            archivo.SetCellValue(10, 84, "CONCEPTO 46");
            archivo.SetCellValue(10, 85, "CONCEPTO 47");
            archivo.SetCellValue(10, 86, "CONCEPTO 48");
            archivo.SetCellValue(10, 87, "CONCEPTO 49");
            archivo.SetCellValue(10, 88, "CONCEPTO 50");
            archivo.SetCellValue(10, 89, "CONCEPTO 51");
            archivo.SetCellValue(10, 90, "CONCEPTO 52");
            archivo.SetCellValue(10, 91, "CONCEPTO 53");
            archivo.SetCellValue(10, 92, "CONCEPTO 54");
            archivo.SetCellValue(10, 93, "CONCEPTO 55");
            archivo.SetCellValue(10, 94, "CONCEPTO 56");
            archivo.SetCellValue(10, 95, "CONCEPTO 57");
            archivo.SetCellValue(10, 96, "CONCEPTO 58");
            archivo.SetCellValue(10, 97, "CONCEPTO 59");
            archivo.SetCellValue(10, 98, "CONCEPTO 60");
            archivo.SetCellValue(10, 99, "CONCEPTO 61");
            archivo.SetCellValue(10, 100, "CONCEPTO 62");
            archivo.SetCellValue(10, 101, "CONCEPTO 63");
            archivo.SetCellValue(10, 102, "CONCEPTO 64");
            archivo.SetCellValue(10, 103, "CONCEPTO 65");
            archivo.SetCellValue(10, 104, "CONCEPTO 66");
            archivo.SetCellValue(10, 105, "CONCEPTO 67");
            archivo.SetCellValue(10, 106, "CONCEPTO 68");
            archivo.SetCellValue(10, 107, "CONCEPTO 69");
            archivo.SetCellValue(10, 108, "CONCEPTO 70");
            archivo.SetCellValue(10, 109, "CONCEPTO 71");
            archivo.SetCellValue(10, 110, "CONCEPTO 72");
            archivo.SetCellValue(10, 111, "CONCEPTO 73");
            archivo.SetCellValue(10, 112, "CONCEPTO 74");
            archivo.SetCellValue(10, 113, "CONCEPTO 75");
            archivo.SetCellValue(10, 114, "CONCEPTO 76");
            archivo.SetCellValue(10, 115, "CONCEPTO 77");
            archivo.SetCellValue(10, 116, "CONCEPTO 78");
            archivo.SetCellValue(10, 117, "CONCEPTO 79");
            archivo.SetCellValue(10, 118, "CONCEPTO 80");
            archivo.SetCellValue(10, 119, "CONCEPTO 81");
            archivo.SetCellValue(10, 120, "CONCEPTO 82");
            archivo.SetCellValue(10, 121, "CONCEPTO 83");
            archivo.SetCellValue(10, 122, "CONCEPTO 84");
            archivo.SetCellValue(10, 123, "CONCEPTO 85");
            archivo.SetCellValue(10, 124, "CONCEPTO 86");
            archivo.SetCellValue(10, 125, "CONCEPTO 87");
            archivo.SetCellValue(10, 126, "CONCEPTO 88");
            archivo.SetCellValue(10, 127, "CONCEPTO 89");
            archivo.SetCellValue(10, 128, "CONCEPTO 90");
            archivo.SetCellValue(10, 129, "CONCEPTO 91");
            archivo.SetCellValue(10, 130, "CONCEPTO 92");
            archivo.SetCellValue(10, 131, "CONCEPTO 93");
            archivo.SetCellValue(10, 132, "CONCEPTO 94");
            archivo.SetCellValue(10, 133, "CONCEPTO 95");
            archivo.SetCellValue(10, 134, "CONCEPTO 96");
            archivo.SetCellValue(10, 135, "CONCEPTO 97");
            archivo.SetCellValue(10, 136, "CONCEPTO 98");
            archivo.SetCellValue(10, 137, "CONCEPTO 99");
            archivo.SetCellValue(10, 138, "CONCEPTO 100");
            archivo.SetCellValue(10, 139, "CONCEPTO 101");
            archivo.SetCellValue(10, 140, "CONCEPTO 102");
            archivo.SetCellValue(10, 141, "CONCEPTO 103");
            archivo.SetCellValue(10, 142, "CONCEPTO 104");
            archivo.SetCellValue(10, 143, "CONCEPTO 105");
            archivo.SetCellValue(10, 144, "CONCEPTO 106");
            archivo.SetCellValue(10, 145, "CONCEPTO 107");
            archivo.SetCellValue(10, 146, "CONCEPTO 108");
            archivo.SetCellValue(10, 147, "CONCEPTO 109");
            archivo.SetCellValue(10, 148, "CONCEPTO 110");
            archivo.SetCellValue(10, 149, "CONCEPTO 111");
            archivo.SetCellValue(10, 150, "CONCEPTO 112");
            archivo.SetCellValue(10, 151, "CONCEPTO 113");
            archivo.SetCellValue(10, 152, "CONCEPTO 114");
            archivo.SetCellValue(10, 153, "CONCEPTO 115");
            archivo.SetCellValue(10, 154, "CONCEPTO 116");
            archivo.SetCellValue(10, 155, "CONCEPTO 117");
            archivo.SetCellValue(10, 156, "CONCEPTO 118");
            archivo.SetCellValue(10, 157, "CONCEPTO 119");
            archivo.SetCellValue(10, 158, "CONCEPTO 120");
            archivo.SetCellValue(10, 159, "CONCEPTO 121");
            archivo.SetCellValue(10, 160, "CONCEPTO 122");
            archivo.SetCellValue(10, 161, "CONCEPTO 123");
            archivo.SetCellValue(10, 162, "CONCEPTO 124");
            archivo.SetCellValue(10, 163, "CONCEPTO 125");
            archivo.SetCellValue(10, 164, "CONCEPTO 126");
            archivo.SetCellValue(10, 165, "CONCEPTO 127");
            archivo.SetCellValue(10, 166, "CONCEPTO 128");
            archivo.SetCellValue(10, 167, "CONCEPTO 129");
            archivo.SetCellValue(10, 168, "CONCEPTO 130");
            archivo.SetCellValue(10, 169, "CONCEPTO 131");
            archivo.SetCellValue(10, 170, "CONCEPTO 132");
            archivo.SetCellValue(10, 171, "CONCEPTO 133");
            archivo.SetCellValue(10, 172, "CONCEPTO 134");

            // With no payroll entries, the method stops after the two header rows, and no query is
            // issued.
            if (InfoDatosNominaLista != null)
            {
                // Entries are written in list order, with no sorting and no removal of duplicates.
                // The concept lookup filters only by document, year and month, so two entries with
                // the same document, year and month get identical concept values on two separate
                // rows.
                foreach (var item in InfoDatosNominaLista)
                {
                    // One query is made per entry. ResultadoParametro(2) and ResultadoParametro(3)
                    // go through ToString and decimal.Parse, and so do the entry's year and month.
                    // Any of them that does not read as a number in the current culture raises a
                    // FormatException, which stops the sheet after the rows already written.
                    // ResultadoParametro(4) is passed as its plain string form, and the document
                    // number as it stands. The same three parameter calls are repeated for every
                    // entry.
                    DataTable TmpInfoNovedadNomina = PrepararSentencia(decimal.Parse(ResultadoParametro(2).ToString()), decimal.Parse(ResultadoParametro(3).ToString()), Fechaini, FechaFin, ResultadoParametro(4).ToString(), item.NumDocumentoActual, decimal.Parse(item.Ayo.ToString()), decimal.Parse(item.Mes.ToString()));
                    // Calling Select with no filter returns every row of the table as an array.
                    // All concept lookups for this entry run over that array in memory, without
                    // querying again. If the table is empty, every looked-up concept cell of the
                    // row gets 0.
                    var ListaTmp = TmpInfoNovedadNomina.Select();

                    // Column 1 gets the running number as a numeric cell. Column 2 gets a text
                    // label built from the same number, so the third entry shows 3 and FILA_3.
                    archivo.SetCellValue(Fila, 1, Correlativo);
                    archivo.SetCellValue(Fila, 2, "FILA_" + Correlativo);
                    // Columns 3 to 38 copy the entry's properties one for one, in header order.
                    // SetCellValue is chosen by overload on each property's type, so whether a
                    // cell is stored as text, number or date depends on the model's property
                    // types, not on anything in this method.
                    archivo.SetCellValue(Fila, 3, item.TipoCotizante);
                    archivo.SetCellValue(Fila, 4, item.SubTipoCotizante);
                    archivo.SetCellValue(Fila, 5, item.CondicionEspecial);
                    archivo.SetCellValue(Fila, 6, item.ExtrajeroObligacion);
                    archivo.SetCellValue(Fila, 7, item.ColombianoObligacion);
                    archivo.SetCellValue(Fila, 8, item.ActividadAltoRiesgo);
                    archivo.SetCellValue(Fila, 9, item.TipoDocumentoActual);
                    // The document number is written as it stands here. Every concept lookup below
                    // also runs it through decimal.Parse, so a value that parse cannot read still
                    // fills this cell but then throws inside the concept block. In that case the
                    // row is left with only its fixed columns.
                    archivo.SetCellValue(Fila, 10, item.NumDocumentoActual);
                    archivo.SetCellValue(Fila, 11, item.NomCotizante);
                    archivo.SetCellValue(Fila, 12, item.CargoTrabajadorAsociado);
                    // Year and month are written as they stand. The lookups below also compare
                    // them against the text columns A and B of the query rows. A mismatch in
                    // formatting, such as a month of 3 against a B value of 03, finds no row, and
                    // the concept cell gets 0.
                    archivo.SetCellValue(Fila, 13, item.Ayo);
                    archivo.SetCellValue(Fila, 14, item.Mes);
                    archivo.SetCellValue(Fila, 15, item.SalarioIntegral);
                    archivo.SetCellValue(Fila, 16, item.NovedadIncapacidad);
                    archivo.SetCellValue(Fila, 17, item.NovedadMaternidad);
                    archivo.SetCellValue(Fila, 18, item.NovedadLicencia);
                    archivo.SetCellValue(Fila, 19, item.NovedadSuspension);
                    archivo.SetCellValue(Fila, 20, item.NovedadVacaciones);
                    archivo.SetCellValue(Fila, 21, item.DiasTrabajadoMes);
                    archivo.SetCellValue(Fila, 22, item.DiasIncapadicadMes);
                    archivo.SetCellValue(Fila, 23, item.DiasLicenciaMes);
                    archivo.SetCellValue(Fila, 24, item.DiasLicenciaRemuneradaMes);
                    archivo.SetCellValue(Fila, 25, item.DiasLicenciaNoRemuneradaMes);
                    archivo.SetCellValue(Fila, 26, item.DiasVacacionesAnual);
                    archivo.SetCellValue(Fila, 27, item.DiasHuelga);
                    archivo.SetCellValue(Fila, 28, item.DiasTotalReportadoMes);
                    archivo.SetCellValue(Fila, 29, item.Ingresos);
                    archivo.SetCellValue(Fila, 30, item.FechaIngresos);
                    archivo.SetCellValue(Fila, 31, item.Retiro);
                    archivo.SetCellValue(Fila, 32, item.FechaRetiro);
                    archivo.SetCellValue(Fila, 33, item.FechaInicioVacaciones);
                    archivo.SetCellValue(Fila, 34, item.FechaFinVacaciones);
                    archivo.SetCellValue(Fila, 35, item.FechaInicioLicenciaRemunerada);
                    archivo.SetCellValue(Fila, 36, item.FechaInicioNoLicenciaRemunerada);
                    archivo.SetCellValue(Fila, 37, item.FechaInicioHuelga);
                    // Column 38 is the last fixed column, and the concept block begins right after
                    // it at column 39.
                    archivo.SetCellValue(Fila, 38, item.ObservacionesAportes);

                    // The concept block runs only when a concept list is given. Otherwise columns
                    // 39 onward of this row stay as they were, which means blank on a new sheet
                    // rather than zero.
                    if (InfoDatosConceptoLista != null)
                    {
                        // Groups the concept entries by name. Because the key is an anonymous
                        // type, entries with equal NomConcepto values share a group. GroupBy keeps
                        // groups in the order their first element appears, so names ordered X, Y,
                        // X, Z give groups X, Y, Z at indexes 0, 1 and 2. The grouping is rebuilt
                        // for every entry from the same list, so every data row maps names to
                        // columns identically.
                        var Grp = InfoDatosConceptoLista.GroupBy(x => new { x.NomConcepto }).Select(group => new { Nombres = InfoDatosConceptoLista.First().NomConcepto, Id = group.Key.NomConcepto, Detalles = group.ToList() }).ToList();
                        // Number of distinct concept names. The guard on each concept cell
                        // compares the running index against it before touching the group list.
                        int Contador = Grp.Count;

                        #region Calulo Concepto
                        // Fills column 39 from concept index 0. The first row of ListaTmp is taken
                        // whose CODEMPLEADO equals the parsed document, whose COLECCION equals the
                        // concept name, and whose A and B equal the entry's year and month, and
                        // its VALOR is read. FirstOrDefault on a sequence of decimals returns 0
                        // when no row matches, so a missing concept shows as 0. When several rows
                        // match, only the first in table order counts, and the rest are ignored.
                        archivo.SetCellValue(Fila, j, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        // The index must advance after each write and before the next guard. If
                        // the order of the write and the increment were swapped, every concept
                        // would shift one column to the left and the name at index 0 would never
                        // be written.
                        Concepto++;
                        // The guard keeps the Grp indexer in range: once the index reaches the
                        // number of distinct names, decimal.Zero is written without reading Grp.
                        // For example, with 2 names, columns 39 and 40 are looked up and columns
                        // 41 to 98 get 0. A cell of 0 can therefore mean either that there was no
                        // matching row or that no concept exists at that position.
                        archivo.SetCellValue(Fila, j + 1, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        // VALOR is read as decimal when Motor.Certificado.ProveedorBD is
                        // OracleClient, and as int widened to decimal otherwise. Field<T> does not
                        // convert between types, so the column's actual type must match the branch
                        // taken, or an InvalidCastException is thrown. A DBNull VALOR on a
                        // matching row also throws, because neither target type is nullable.
                        archivo.SetCellValue(Fila, j + 2, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        // CODEMPLEADO is read as decimal under both providers and compared with
                        // the document number parsed as decimal. The comparison is on numeric
                        // value, so a document written as 00123 matches a CODEMPLEADO of 123. The
                        // projection after Where runs only for the first matching row, so VALOR
                        // casts are never attempted on rows that are filtered out.
                        archivo.SetCellValue(Fila, j + 3, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        // COLECCION is compared with the concept name using string equality, which
                        // is ordinal and case-sensitive. A name of Salario does not match a
                        // COLECCION of SALARIO, and neither does one with a trailing space. Both
                        // mismatches produce 0.
                        archivo.SetCellValue(Fila, j + 4, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        // Column 44, the sixth concept, at index 5. Each call scans ListaTmp from
                        // its first row again, so one data row costs up to sixty full scans of the
                        // entry's query result.
                        archivo.SetCellValue(Fila, j + 5, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        // The condition, the lookup and the increment are repeated the same way
                        // for every concept column. A change to the matching rule, such as adding
                        // a filter column, has to be applied to every one of these cells to keep
                        // the columns consistent.
                        archivo.SetCellValue(Fila, j + 6, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        archivo.SetCellValue(Fila, j + 7, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        // Column 47 is headed CONCEPTO 9 and is filled from the ninth distinct
                        // concept name, at index 8, when at least nine names exist.
                        archivo.SetCellValue(Fila, j + 8, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        archivo.SetCellValue(Fila, j + 9, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        // Worked case: with 11 distinct names, this cell in column 49 (CONCEPTO
                        // 11) reads Grp[10], the last name. Every later cell in the row then gets
                        // decimal.Zero from the guard, without any lookup.
                        archivo.SetCellValue(Fila, j + 10, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        archivo.SetCellValue(Fila, j + 11, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        archivo.SetCellValue(Fila, j + 12, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        archivo.SetCellValue(Fila, j + 13, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        // The cell value is always a decimal, whether it comes from the lookup or
                        // from decimal.Zero. The same SetCellValue overload therefore applies in
                        // both branches, and every concept cell is numeric.
                        archivo.SetCellValue(Fila, j + 14, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        archivo.SetCellValue(Fila, j + 15, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        archivo.SetCellValue(Fila, j + 16, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        archivo.SetCellValue(Fila, j + 17, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        // Column 57 takes index 18. The year and month used here are the ones of
                        // the current entry, so a query row for the same employee but another
                        // month never feeds this row.
                        archivo.SetCellValue(Fila, j + 18, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        archivo.SetCellValue(Fila, j + 19, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        archivo.SetCellValue(Fila, j + 20, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        archivo.SetCellValue(Fila, j + 21, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        archivo.SetCellValue(Fila, j + 22, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        archivo.SetCellValue(Fila, j + 23, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        // Column 63 takes index 24. The index is shared by all concept cells of
                        // the row and only ever grows, so each concept name feeds exactly one
                        // column per row.
                        archivo.SetCellValue(Fila, j + 24, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        archivo.SetCellValue(Fila, j + 25, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        archivo.SetCellValue(Fila, j + 26, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        archivo.SetCellValue(Fila, j + 27, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        archivo.SetCellValue(Fila, j + 28, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        archivo.SetCellValue(Fila, j + 29, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        // Column 69 takes index 30, headed CONCEPTO 31. From this point on, the
                        // guard decides whether a lookup happens at all; on lists with few concept
                        // names, the remaining cells are constant zeros.
                        archivo.SetCellValue(Fila, j + 30, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        archivo.SetCellValue(Fila, j + 31, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        archivo.SetCellValue(Fila, j + 32, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        archivo.SetCellValue(Fila, j + 33, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        archivo.SetCellValue(Fila, j + 34, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        // Column 74 takes index 35. Changing j moves this whole block, while the
                        // row 10 headers stay where they are, so j must keep matching the column
                        // of the CONCEPTO 1 header.
                        archivo.SetCellValue(Fila, j + 35, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        archivo.SetCellValue(Fila, j + 36, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        archivo.SetCellValue(Fila, j + 37, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        archivo.SetCellValue(Fila, j + 38, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        archivo.SetCellValue(Fila, j + 39, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        // Column 79, headed CONCEPTO 41, takes index 40. As in every other concept
                        // cell, a failed decimal.Parse of the document number here throws even
                        // when the guard would have allowed the lookup.
                        archivo.SetCellValue(Fila, j + 40, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        archivo.SetCellValue(Fila, j + 41, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        archivo.SetCellValue(Fila, j + 42, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        archivo.SetCellValue(Fila, j + 43, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        archivo.SetCellValue(Fila, j + 44, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        // Column 84 takes index 45. Where equal concept names appear in different
                        // cases or with different spacing, they form separate groups and therefore
                        // occupy separate columns.
                        archivo.SetCellValue(Fila, j + 45, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        archivo.SetCellValue(Fila, j + 46, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        archivo.SetCellValue(Fila, j + 47, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        archivo.SetCellValue(Fila, j + 48, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        archivo.SetCellValue(Fila, j + 49, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        // Column 89 takes index 50. The query result is the same DataTable for all
                        // these lookups, so their values stay consistent within the row even if
                        // the underlying data changes meanwhile.
                        archivo.SetCellValue(Fila, j + 50, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        archivo.SetCellValue(Fila, j + 51, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        archivo.SetCellValue(Fila, j + 52, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        archivo.SetCellValue(Fila, j + 53, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        archivo.SetCellValue(Fila, j + 54, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        // Column 94 takes index 55. Only four concept positions remain in this
                        // block after this one.
                        archivo.SetCellValue(Fila, j + 55, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        archivo.SetCellValue(Fila, j + 56, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        archivo.SetCellValue(Fila, j + 57, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        archivo.SetCellValue(Fila, j + 58, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        Concepto++;
                        // The last concept cell of the row: column 98, headed CONCEPTO 60, filled
                        // from index 59 when at least sixty distinct names exist. Names at index
                        // 60 and beyond get no cell in this block.
                        archivo.SetCellValue(Fila, j + 59, (Concepto < Contador) ? ListaTmp.Where(x => x.Field<decimal>("CODEMPLEADO") == decimal.Parse(item.NumDocumentoActual) && x.Field<string>("COLECCION") == Grp[Concepto].Id.ToString() && x.Field<string>("A") == item.Ayo && x.Field<string>("B") == item.Mes).Select(x => (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient) ? x.Field<decimal>("VALOR") : (decimal)x.Field<int>("VALOR")).FirstOrDefault() : decimal.Zero);
                        // This leaves the index at 60 (the number of concept cells written), and
                        // the end-of-row reset brings it back to 0 before the next entry.
                        Concepto++;
                        #endregion Calulo Concepto
                    }
                    // Moves to the next output row, so each entry occupies exactly one row and
                    // there are no blank rows between entries.
                    Fila++;
                    // Sets the concept block's base column back to 39, so the next row starts its
                    // concepts under the CONCEPTO 1 header.
                    j = 39;
                    // Restarts the concept index for the next entry. Without this reset, the guard
                    // would write only zeros on every row after the first.
                    Concepto = 0;
                    // Advances the running number in step with the output row, so the two stay
                    // exactly 10 apart.
                    Correlativo++;
                }
            }
        }
    }
}
