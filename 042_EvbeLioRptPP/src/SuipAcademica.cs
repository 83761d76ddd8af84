/*
 * Builds a flat TXT file of academic records for a report request: one line per row joining an
 * employee, an academic record and an employment detail that match the requested scheme group,
 * cost center pattern and employee code range. Inicializar must run first to store the request
 * XML, the request code and the flags. Ejecutar then opens a connection, starts the file and
 * streams the query rows into lines through HerramientasReportes. It then closes and stores the
 * file and marks the request finished. An exception inside Ejecutar is logged and recorded as an
 * Error status instead.
 */
using System;
using System.Linq;
using System.Text;

using System.Data;
using System.Xml;

using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.PP
{
    public class SuipAcademica : BaseBD, IArchivosPLanos
    {
        private string sParamXML = "";
        private HerramientasReportes prcHerramientas;

        private IDbConnection cnBD;
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private UtilRptBD Util;
        private long CodPeticion;
        private Boolean bCterEspeciales;
        private Boolean bArchivoBase;
        public SuipAcademica(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion=new PeticionBD(Motor);
            Funcion=new UtilHG();
            Util=new UtilRptBD(Motor);
        }

        public void Ejecutar(Object o)
        {
            Ejecutar();
        }
        //Implementacion de la interfas desde consola
        public void Ejecutar()
        {
            // One builder serves every row; it is cleared at the start of each row.
            StringBuilder archivo = new StringBuilder();
            string sModulo = "SuipAcademica";
            string sNombreClase = "SuipAcademica";
            String Separador = ";";
            decimal cont;
            cont = 0;
            try
            {

                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    // The module and class names passed to the file start are fixed strings here.
                    prcHerramientas.inicializarGeneracionArchivo(sModulo, sNombreClase, bArchivoBase);
                    //Detalle de los datos
                    using (IDbCommand cmdDetalle = Motor.CrearCommand(cnBD))
                    {
                        // Employee, academic record and employment detail are joined by employee
                        // code, keeping study types other than 'B' and detail rows with TIPOREG 2.
                        // An employee with several such detail rows gets each academic record once
                        // per row. The Exists clause keeps a row when some EsquemaGrupoDet_TCL
                        // entry links the detail's scheme to the requested group.
                        cmdDetalle.CommandText = @" SELECT 
                                                    DOMINIO_FRH('SUIP_TPDOC', cast(E.CODTIPODOCUMENTO as varchar(2))) AS TipoDocumento,
                                                    E.NUMDOCUMENTO,
                                                    E.CODEMPLEADO,
                                                    ALIASNUMERO_FRH('SUIP_ACADEM',a.codmodalidadacademica) AS ModAcademica,
                                                    ALIASNUMERO_FRH('SUIP_PROFS',E.CODPROFESION) AS PROFESION,
                                                    A.PERIODOAPROBADO,
                                                    CASE A.ACREDITADO WHEN 1 THEN '1' ELSE '2' END AS GRADUADO,
                                                    A.TARJETAPROFESIONAL,
                                                    A.FECHAFIN,
													A.ACTAGRADO,
													A.FECHAGRADO
                                                    FROM EMPLEADO_TPP E,ACADEMICA_TPP A, VINCULACIONDET_TPP VD 
                                                    WHERE  A.CODEMPLEADO=E.CODEMPLEADO AND VD.CODEMPLEADO=E.CODEMPLEADO AND A.CODEMPLEADO=VD.CODEMPLEADO 
                                                    AND A.CODTIPOESTUDIO<>'B' AND VD.TIPOREG=2
                                                    AND E.CODEMPLEADO BETWEEN " + Motor.CrearParam(cmdDetalle, "EmpleadoIni") + " AND " + Motor.CrearParam(cmdDetalle, "EmpleadoFin") + @"
                                                    AND VD.CODCENTROCOSTO LIKE " + Motor.CrearParam(cmdDetalle, "CentroCosto") + @"
                                                    And Exists(
                                                    Select 'X'
                                                    From EsquemaGrupoDet_TCL eg,GrupoProcedenciaDet_TCL gp
                                                    Where eg.CodEsquema=vd.CodEsquema 
                                                    And eg.CodEsquemaGrupo=" + Motor.CrearParam(cmdDetalle, "Esquema") + @" )";
                        // Values are taken by position from the request XML. Index 0 is the scheme
                        // group, 1 is the cost center matched with LIKE (so it may hold SQL
                        // wildcards), and 2 and 3 give the inclusive employee code range.
                        Motor.ValorParam(cmdDetalle, "Esquema", ResultadoParametro(0));
                        Motor.ValorParam(cmdDetalle, "CentroCosto", ResultadoParametro(1));
                        Motor.ValorParam(cmdDetalle, "EmpleadoIni", ResultadoParametro(2));
                        Motor.ValorParam(cmdDetalle, "EmpleadoFin", ResultadoParametro(3));
                        // Runs directly on the command rather than through Motor.EjecutarReader,
                        // and with the provider's default timeout.
                        using (IDataReader rdrDetalle = cmdDetalle.ExecuteReader())
                        {
                            String Temp;
                            while (rdrDetalle.Read())
                            {
                                cont = cont + 1;
                                // Progress is reported on the first row and on every 500th row,
                                // e.g. rows 1, 500 and 1000.
                                if (cont == 1 || (cont % 500) == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + cont);

                                // The end date is left blank when it is NULL and otherwise
                                // rewritten as day/month/year.
                                if (rdrDetalle.IsDBNull(8))
                                    Temp = "";
                                else
                                    Temp = DateTime.Parse(rdrDetalle.GetValue(8).ToString()).ToString("dd/MM/yyyy");

                                archivo.Clear();
                                // GetValue returns DBNull for NULL columns, and its ToString is
                                // empty, so NULL fields are written as empty values.
                                archivo.Append(rdrDetalle.GetValue(0)?.ToString() + Separador);
                                // GetString needs a non-null text column here.
                                archivo.Append(rdrDetalle.GetString(1) + Separador);
                                archivo.Append(rdrDetalle.GetValue(3)?.ToString() + Separador);
                                archivo.Append(rdrDetalle.GetValue(4)?.ToString() + Separador);
                                archivo.Append(rdrDetalle.GetValue(5)?.ToString() + Separador);
                                archivo.Append(rdrDetalle.GetValue(6)?.ToString() + Separador);
                                archivo.Append(rdrDetalle.GetValue(7)?.ToString() + Separador);
                                // Every field, the last one included, is followed by the
                                // separator, so each line ends with ';'.
                                archivo.Append(Temp + Separador);
                                if (bCterEspeciales)
                                    archivo = prcHerramientas.ReemplazarCaracteresEspeciales(archivo);
                                prcHerramientas.GenerarNodoGuia(rdrDetalle);
                                prcHerramientas.EscribirLinea(archivo);
                            }
                        }
                    }
                    prcHerramientas.TerminarGeneracionArchivo();
                    // Stored with the TXT extension and the bArchivoBase flag given to
                    // Inicializar, after generation has ended.
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {               
                // Closes the shared connection field if it is still open at this point.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
                
            }
        }

        public void Inicializar(String ParamXML, long pCodPeticion, Boolean CterEspeciales, Boolean ArchivoBase)
        {
            // Must run before Ejecutar; it stores the values that ResultadoParametro and the
            // status updates read, then writes the first status.
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        /// <summary>
        /// Reloads the request XML on every call and returns the Param at iIndex. A "F" type is
        /// parsed exactly as yyyy/MM/dd into a DateTime, and any other type is returned as text. An
        /// index past the last Param makes the next member access throw.
        /// </summary>
        private Object ResultadoParametro(int iIndex)
        {
            Decimal Cod;
            Object Dato;
            String tipo;

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(sParamXML);
            XmlNode root = doc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode nlParam = root.SelectSingleNode("Params").SelectNodes("Param")[iIndex];


            Cod = Decimal.Parse(nlParam.SelectSingleNode("Cod").InnerText);
            tipo = nlParam.SelectSingleNode("TipoDato").InnerText.ToString();


            if (tipo == "F")
                Dato = DateTime.ParseExact(nlParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                Dato = nlParam.SelectSingleNode("Valor").InnerText.ToString();

            return Dato;
        }
    }
}
