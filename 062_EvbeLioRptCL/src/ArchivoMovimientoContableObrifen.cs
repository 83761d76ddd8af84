using System;
using System.Data;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Office2013.Excel;
using ExcelXL = DocumentFormat.OpenXml.Office.Excel;
using Excel = DocumentFormat.OpenXml.Spreadsheet;
using System.Data.SqlClient;
using SpreadsheetLight;
using DocumentFormat.OpenXml.Spreadsheet;
// using static EVROLIN.HG.BD.Herramientas; (no part declares this; nothing in the class uses it)
// using Cn.BuenaventuraV1; (no part declares this; nothing in the class uses it)

namespace EvbeLio.Rpt.CL
{
    public partial class ArchivoMovimientoContableObrifen : EVROLIN.HG.BD.BaseBD, EVROLIN.HG.Proceso.IArchivosPLanos
    {
        private EVROLIN.HG.Proceso.HerramientasReportes prcHerramientas;
        private IDbConnection cnBD;
        private IDbConnection cnBD2;
        private IDbConnection cnBD3;
        private EVROLIN.HG.Comun.UtilHG Funcion;

        public string Proceso { get; set; }

        /// <summary>
        /// The report tools and request helper are built from the inherited Motor, so they work
        /// against the same database engine as the base class.
        /// </summary>
        public ArchivoMovimientoContableObrifen(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new EVROLIN.HG.Proceso.HerramientasReportes(Motor);
            bdPeticion = new EVROLIN.HG.BD.PeticionBD(Motor);
            Funcion = new EVROLIN.HG.Comun.UtilHG();
        }

        /// <summary>
        /// The argument is ignored; this one-object signature lets a background thread or callback
        /// start the parameterless run.
        /// </summary>
        public void Ejecutar(Object o)
        {
            Ejecutar();
        }
    }
}
