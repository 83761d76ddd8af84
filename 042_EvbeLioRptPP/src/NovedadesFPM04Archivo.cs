/*
 * Builds the comma-separated NovedadesFPM04 flat file from the NovedadesFPM04_VRPP view, with the
 * same filters, progress reporting and closing steps as the FPM03 file but its own set of
 * retirement columns. Inicializar stores the request XML, request code and flags; Ejecutar relies
 * on them to fetch its five positional filters, stream the rows into HerramientasReportes and
 * report status. A successful run ends with a TXT output registered and the request marked
 * finished. Any exception leaves the request in the Error state with the exception text.
 */
using System;
using System.Linq;
using System.Text;
using EVROLIN.HG.BD;
using System.Data;
using System.Xml;
using System.Xml.Serialization;
using EVROLIN.HG.Comun;
using System.Runtime.Serialization.Json;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.PP
{
    public class NovedadesFPM04Archivo : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Owns the output: the file is started, filled line by line, finished and registered
        /// through this helper.
        /// </summary>
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// A field so that the finally block can reach it after the using block ends or an
        /// exception escapes.
        /// </summary>
        System.Data.IDbConnection cnBD;
        /// <summary>
        /// Status writer for the request; Inicializar swaps in a fresh instance.
        /// </summary>
        PeticionBD bdPeticion;
        private EVROLIN.HG.Comun.UtilHG Funcion;
        UtilRptBD Util;
        long CodPeticion;
        /// <summary>
        /// Empty until Inicializar supplies the request XML; ResultadoParametro parses it once per
        /// call.
        /// </summary>
        string sParamXML = "";
        /// <summary>
        /// Enables ReemplazarCaracteresEspeciales on each line before it is written.
        /// </summary>
        bool bCterEspeciales;
        /// <summary>
        /// Handed unchanged both to the file start and to the file registration.
        /// </summary>
        bool bArchivoBase;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="MotorBD"></param>
        public NovedadesFPM04Archivo(Motor MotorBD) : base(MotorBD)
        {
            this.prcHerramientas = new HerramientasReportes(Motor);
            this.bdPeticion = new PeticionBD(Motor);
            Funcion = new EVROLIN.HG.Comun.UtilHG();
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// The argument is not used; this overload just lets the work run from a one-object
        /// callback.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            string sNomArchivo = "NovedadesFPM04";
            string sNomReporte = "NovedadesFPM04";
            System.Text.StringBuilder sLinea = new System.Text.StringBuilder();
            // Row count for progress messages only.
            decimal i = 0;
            string sFecActoDetalle;
            // Separates the sixteen fields; the last one, CodDANE, has none after it.
            string sDatoSeparador = ",";
            //------------------------------------
            //   Get datos del archivo
            //------------------------------------
            try
            {
                using (cnBD = Motor.CrearConnection())//Apertura conexion
                {
                    cnBD.Open();
                    // Must precede every line written in the loop and the
                    // TerminarGeneracionArchivo call after it.
                    prcHerramientas.inicializarGeneracionArchivo(sNomArchivo, sNomReporte, bArchivoBase);

                    using (IDbCommand Command = Motor.CrearCommand(cnBD))
                    {
                        //Armar la sentencia SQL
                        Command.CommandText = "" +
                                                "SELECT " +
                                                    "n.TipoDocumento, " +
                                                    "n.NumDocumento, " +
                                                    "n.Apellido1, " +
                                                    "n.Apellido2, " +
                                                    "n.Nombre1, " +
                                                    "n.Nombre2, " +
                                                    "n.CodVinculacionTipo, " +
                                                    "n.Recursos, " +
                                                    "n.TipoNovedad, " +
                                                    "n.RetiroFechaActoAdministrativo, " +
                                                    "n.RetiroNumeroActoAdministrativo, " +
                                                    "n.Fecha, " +
                                                    "n.NumeroDias, " +
                                                    "n.CausaRetiro, " +
                                                    "n.CentroCosto, " +
                                                    "n.CodDANE " +
                                                "FROM NovedadesFPM04_VRPP n " +
                                                "WHERE TO_CHAR(n.Fecha,'yyyymm') = " + Motor.CrearParam(Command, "Periodo") + " " +
                                                "AND n.Origen NOT IN(6) " +
                                                "AND n.CodCentroCosto LIKE " + Motor.CrearParam(Command, "CentroCosto") + " " +
                                                "AND n.CodCiudadUbicacionLaboral BETWEEN " + Motor.CrearParam(Command, "CiudadIni") + " AND " + Motor.CrearParam(Command, "CiudadFin") + " " +
                                                "AND EXISTS (" +
                                                "  SELECT 'X' FROM EsquemaGrupoDet_TCL e " +
                                                "WHERE e.CodEsquema = n.CodEsquema " +
                                                "AND e.CodEsquemaGrupo = " + Motor.CrearParam(Command, "Esquemas") + " " +
                                                ") " +
                                                "ORDER BY TipoNovedad,Apellido1,Apellido1,Apellido2,Nombre1,Nombre2";

                        // Bound by the position of each Param in the XML: period, schema group,
                        // cost center, first city, last city. The period must be six-digit
                        // year-month text to equal TO_CHAR(n.Fecha,'yyyymm'). The cost center is a
                        // LIKE pattern, and both city bounds are inclusive.
                        Motor.ValorParam(Command, "Periodo", ResultadoParametro(0));
                        Motor.ValorParam(Command, "Esquemas", ResultadoParametro(1));
                        Motor.ValorParam(Command, "CentroCosto", ResultadoParametro(2));
                        Motor.ValorParam(Command, "CiudadIni", ResultadoParametro(3));
                        Motor.ValorParam(Command, "CiudadFin", ResultadoParametro(4));

                        //Ejecutar Query
                        using (IDataReader drDatos = Command.ExecuteReader())
                        {
                            while (drDatos.Read())
                            {
                                i++;
                                // Progress is reported at row 1 and at each multiple of 500; for
                                // example, 499 rows produce one update and 500 rows produce two.
                                if (i == 1 || i % 500 == 0)
                                {
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + i.ToString());
                                }

                                // The retirement act date may be null. Because DBNull's text is
                                // empty and would fail DateTime.Parse, a null gives an empty
                                // field, and any other value is written as dd/MM/yyyy.
                                if(!drDatos.IsDBNull(9))
                                    sFecActoDetalle = DateTime.Parse(drDatos.GetValue(9).ToString()).ToString("dd/MM/yyyy");
                                else
                                    sFecActoDetalle = "";

                                // Reused builder, cleared before each row; fields follow the
                                // SELECT column order one to one.
                                sLinea.Clear();//Row
                                sLinea.Append(drDatos.GetValue(0)?.ToString() + sDatoSeparador);
                                sLinea.Append(drDatos.GetValue(1)?.ToString() + sDatoSeparador);
                                sLinea.Append(drDatos.GetValue(2).ToString().Trim() + sDatoSeparador);
                                // Second surname and second given name may be null, so Funcion.Nvl
                                // supplies an empty default before trimming.
                                sLinea.Append(Funcion.Nvl(drDatos, 3, "").ToString().Trim() + sDatoSeparador);
                                sLinea.Append(drDatos.GetValue(4).ToString().Trim() + sDatoSeparador);
                                sLinea.Append(Funcion.Nvl(drDatos, 5, "").ToString().Trim() + sDatoSeparador);
                                sLinea.Append(drDatos.GetValue(6)?.ToString() + sDatoSeparador);
                                sLinea.Append(drDatos.GetValue(7)?.ToString() + sDatoSeparador);
                                sLinea.Append(drDatos.GetValue(8)?.ToString() + sDatoSeparador);
                                sLinea.Append(sFecActoDetalle + sDatoSeparador);
                                sLinea.Append(drDatos.GetValue(10)?.ToString() + sDatoSeparador);
                                // Fecha needs no null check: a row only matches when TO_CHAR of
                                // its Fecha equals the period.
                                sLinea.Append(DateTime.Parse(drDatos.GetValue(11).ToString()).ToString("dd/MM/yyyy") + sDatoSeparador);
                                sLinea.Append(drDatos.GetValue(12)?.ToString() + sDatoSeparador);
                                sLinea.Append(drDatos.GetValue(13)?.ToString() + sDatoSeparador);
                                sLinea.Append(drDatos.GetValue(14)?.ToString() + sDatoSeparador);
                                // CodDANE ends the line without a separator.
                                sLinea.Append(drDatos.GetValue(15));
                                // The returned builder replaces sLinea, and the next row clears
                                // that one.
                                if (bCterEspeciales)
                                    sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);//Caracteres especiales
                                // Uses the reader on its current row, so it must stay ahead of the
                                // next Read.
                                prcHerramientas.GenerarNodoGuia(drDatos);
                                prcHerramientas.EscribirLinea(sLinea, true);//Escribe en el buffer de escritura
                            }//Fin While lector
                        }//Fin Using Lector
                    }//Fin Using Command
                    // Finish the file, register it as TXT, then mark the request finished; these
                    // steps also run when no row was read.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);//Insertar el nombre y ruta del archivo de salida de texto
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }//Fin Using Conexion
            }
            catch (Exception e)
            {
                // Logs the exception and saves its full text as the request's Error state; the
                // method then returns normally.
                EVROLIN.HG.Comun.UtilHG.EventoCatch(e);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                // Closes the connection only if it still reports Open, which the using block
                // normally prevents.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();//Cerrar conexion al motor de BD
            }
        }//Fin Ejecutar

        /// <summary>
        /// Adds the message to the output as one line, through the same writer as the rows.
        /// </summary>
        public void ErrorControlado(string Mensaje)
        {
            System.Text.StringBuilder buffer = new System.Text.StringBuilder(Mensaje);
            prcHerramientas.EscribirLinea(buffer, true);
        }

        /// <summary>
        /// Has to run before Ejecutar. It saves the XML, request code and flags, replaces the
        /// PeticionBD from the constructor, and records the starting state.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion,bool CterEspeciales,bool ArchivoBase)
        {
            this.sParamXML = ParamXML;
            this.CodPeticion = pCodPeticion;
            this.bCterEspeciales = CterEspeciales;
            this.bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Parses sParamXML again and takes the Param at position iIndex inside
        /// PeticionReporte/Params. A TipoDato of F returns a DateTime read strictly in yyyy/MM/dd
        /// form, and anything else returns Valor as text. A missing Param or node, or a Cod that is
        /// not a number, throws, and Ejecutar then records the error.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal vnum;
            object vcol;
            string tipodato;
            XmlDocument docParamXML = new XmlDocument();
            docParamXML.LoadXml(sParamXML);
            XmlNode rootNode = docParamXML.GetElementsByTagName("PeticionReporte")[0];
            XmlNode ParamsNode = rootNode.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            vnum = decimal.Parse(ParamsNode.SelectSingleNode("Cod").InnerText);
            tipodato = ParamsNode.SelectSingleNode("TipoDato").InnerText.ToString();
            if (tipodato == "F")
                vcol = DateTime.ParseExact(ParamsNode.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                vcol = ParamsNode.SelectSingleNode("Valor").InnerText.ToString();

            return vcol;
        }

    }
}
