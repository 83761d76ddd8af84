/*
 * Builds the comma-separated NovedadesFPM03 flat file, with one line for each row of the
 * NovedadesFPM03_VRPP view that falls in the requested period, cost center, work-city range and
 * schema group. Inicializar must run first: it stores the request XML, the request code and the
 * two output flags, and records the first status. Ejecutar then reads its five filters from that
 * XML through ResultadoParametro and streams each reader row as a line into HerramientasReportes.
 * At the end it finishes the file, registers it as a TXT output and marks the request finished, or
 * marks it as failed with the exception text.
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
    public class NovedadesFPM03Archivo : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Output helper: Ejecutar starts the file through it, writes every line through it, and
        /// then finishes and registers the file through it.
        /// </summary>
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field rather than a local, so the finally block in Ejecutar can still test and
        /// close it after the using block or an exception.
        /// </summary>
        System.Data.IDbConnection cnBD;
        /// <summary>
        /// Writes request-status messages; Inicializar replaces this instance with a new one.
        /// </summary>
        PeticionBD bdPeticion;
        private EVROLIN.HG.Comun.UtilHG Funcion;
        UtilRptBD Util;
        long CodPeticion;
        /// <summary>
        /// Request parameters as XML. The field starts empty and only Inicializar fills it, and
        /// ResultadoParametro parses it again on every call.
        /// </summary>
        string sParamXML = "";
        /// <summary>
        /// When true, each line passes through ReemplazarCaracteresEspeciales before it is written.
        /// </summary>
        bool bCterEspeciales;
        /// <summary>
        /// The same flag goes to inicializarGeneracionArchivo when the file starts and to
        /// InsertarArchivoPlano when it is registered.
        /// </summary>
        bool bArchivoBase;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="MotorBD"></param>
        public NovedadesFPM03Archivo(Motor MotorBD) : base(MotorBD)
        {
            this.prcHerramientas = new HerramientasReportes(Motor);
            this.bdPeticion = new PeticionBD(Motor);
            Funcion = new EVROLIN.HG.Comun.UtilHG();
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// Ignores its argument and runs the parameterless Ejecutar, so the work can be started
        /// from a callback that takes one object.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            string sNomArchivo = "NovedadesFPM03";
            string sNomReporte = "NovedadesFPM03";
            System.Text.StringBuilder sLinea = new System.Text.StringBuilder();
            // Counts the rows read; it drives the progress messages and nothing else.
            decimal i = 0;
            string sFecActoDetalle;
            // A comma follows every field except the last one, CodDANE.
            string sDatoSeparador = ",";
            //------------------------------------
            //   Get datos del archivo
            //------------------------------------
            try
            {
                using (cnBD = Motor.CrearConnection())//Apertura conexion
                {
                    cnBD.Open();
                    // Has to come before any EscribirLinea call in the loop and before
                    // TerminarGeneracionArchivo further down.
                    prcHerramientas.inicializarGeneracionArchivo(sNomArchivo, sNomReporte, bArchivoBase);

                    using (IDbCommand Command = Motor.CrearCommand(cnBD))
                    {
                        //Armar la sentencia SQL
                        Command.CommandText = "" +
                                                "SELECT " +
                                                    "n.DepartamentoRecibe, " +
                                                    "n.CiudadRecibe, " +
                                                    "n.TipoDocumento, " +
                                                    "n.NumDocumento, " +
                                                    "n.Apellido1, " +
                                                    "n.Apellido2, " +
                                                    "n.Nombre1, " +
                                                    "n.Nombre2, " +
                                                    "n.CodVinculacionTipo, " +
                                                    "n.Recursos, " +
                                                    "n.TipoNovedad, " +
                                                    "n.FechaActoAdministrativo, " +
                                                    "n.NumeroActoAdministrativo, " +
                                                    "n.Fecha, " +
                                                    "n.CargoEmpresa, " +
                                                    "n.DepartamentoOrigen, " +
                                                    "n.CiudadOrigen, " +
                                                    "n.CodDANE " +
                                                "FROM NovedadesFPM03_VRPP n " +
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

                        // Values are taken by position from the Param nodes, not by their Cod, so
                        // the request must list period, schema group, cost center, first city and
                        // last city in exactly that order. The period is compared with
                        // TO_CHAR(n.Fecha,'yyyymm'), so it matches only as six-digit year-month
                        // text. The cost center goes through LIKE, so a value containing % widens
                        // the match, and BETWEEN keeps both city bounds.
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
                                // Progress is written on the first row and on every 500th; for
                                // example, 1200 rows give updates at rows 1, 500 and 1000.
                                if (i == 1 || i % 500 == 0)
                                {
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + i.ToString());
                                }

                                // The act date can be null. DBNull converts to empty text, which
                                // DateTime.Parse would reject, so a null date becomes an empty
                                // field; any other date is rewritten as dd/MM/yyyy.
                                if(!drDatos.IsDBNull(11))
                                    sFecActoDetalle = DateTime.Parse(drDatos.GetValue(11).ToString()).ToString("dd/MM/yyyy");
                                else
                                    sFecActoDetalle = "";

                                // The same builder is reused for every row, so it is emptied
                                // first.
                                sLinea.Clear();//Row
                                sLinea.Append(drDatos.GetValue(0)?.ToString() + sDatoSeparador);
                                // The receiving city is written through Funcion.Substr with -3, as
                                // the origin city is further on, instead of as read.
                                sLinea.Append(Funcion.Substr(drDatos.GetValue(1).ToString(), -3) + sDatoSeparador);
                                sLinea.Append(drDatos.GetValue(2)?.ToString() + sDatoSeparador);
                                sLinea.Append(drDatos.GetValue(3)?.ToString() + sDatoSeparador);
                                sLinea.Append(drDatos.GetValue(4).ToString().Trim() + sDatoSeparador);
                                // Second surname and second given name go through Funcion.Nvl with
                                // an empty default; all four name parts are trimmed.
                                sLinea.Append(Funcion.Nvl(drDatos, 5, "").ToString().Trim() + sDatoSeparador);
                                sLinea.Append(drDatos.GetValue(6).ToString().Trim() + sDatoSeparador);
                                sLinea.Append(Funcion.Nvl(drDatos, 7, "").ToString().Trim() + sDatoSeparador);
                                sLinea.Append(drDatos.GetValue(8)?.ToString() + sDatoSeparador);
                                sLinea.Append(drDatos.GetValue(9)?.ToString() + sDatoSeparador);
                                sLinea.Append(drDatos.GetValue(10)?.ToString() + sDatoSeparador);
                                sLinea.Append(sFecActoDetalle + sDatoSeparador);
                                sLinea.Append(drDatos.GetValue(12)?.ToString() + sDatoSeparador);
                                // Fecha is parsed with no null check. Any row that reaches this
                                // point matched TO_CHAR(n.Fecha,'yyyymm') to the period, so its
                                // Fecha is not null. The same date fills two consecutive fields.
                                sLinea.Append(DateTime.Parse(drDatos.GetValue(13).ToString()).ToString("dd/MM/yyyy") + sDatoSeparador);
                                sLinea.Append(DateTime.Parse(drDatos.GetValue(13).ToString()).ToString("dd/MM/yyyy") + sDatoSeparador);
                                // Because Fecha took two fields, columns 14 to 17 (CargoEmpresa,
                                // DepartamentoOrigen, CiudadOrigen, CodDANE) land one field later
                                // than their column index.
                                sLinea.Append(drDatos.GetValue(14)?.ToString() + sDatoSeparador);
                                sLinea.Append(drDatos.GetValue(15)?.ToString() + sDatoSeparador);
                                sLinea.Append(Funcion.Substr(Funcion.Nvl(drDatos, 16, "").ToString(), -3) + sDatoSeparador);
                                sLinea.Append(drDatos.GetValue(17));
                                // The helper returns a builder that replaces sLinea, so the next
                                // row's Clear acts on that returned builder.
                                if (bCterEspeciales)
                                    sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);//Caracteres especiales
                                // Receives the reader while it still sits on the current row, so
                                // this call must stay before the next Read.
                                prcHerramientas.GenerarNodoGuia(drDatos);
                                prcHerramientas.EscribirLinea(sLinea, true);//Escribe en el buffer de escritura
                            }//Fin While lector
                        }//Fin Using Lector
                    }//Fin Using Command
                    // Closing order is: finish the file, register it as TXT for this request, then
                    // mark the request finished. This runs even when the query returned no rows.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);//Insertar el nombre y ruta del archivo de salida de texto
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }//Fin Using Conexion
            }
            catch (Exception e)
            {
                // Any failure, from opening the connection to registering the file, is logged and
                // saved as the request's Error state with the full exception text. Nothing is
                // rethrown, so the caller returns normally.
                EVROLIN.HG.Comun.UtilHG.EventoCatch(e);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                // The using block has already disposed the connection on the normal path; this
                // only closes a connection that still reports Open.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();//Cerrar conexion al motor de BD
            }
        }//Fin Ejecutar

        /// <summary>
        /// Writes the message as a single line into the output through the same helper as the data
        /// rows.
        /// </summary>
        public void ErrorControlado(string Mensaje)
        {
            System.Text.StringBuilder buffer = new System.Text.StringBuilder(Mensaje);
            prcHerramientas.EscribirLinea(buffer, true);
        }

        /// <summary>
        /// Stores the parameter XML, request code and both flags, builds a new PeticionBD in place
        /// of the constructor's, and records the first Proceso state, all of which Ejecutar depends
        /// on.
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
        /// Reloads sParamXML and returns the Valor of the Param at position iIndex under
        /// PeticionReporte/Params. TipoDato F yields a DateTime parsed strictly as yyyy/MM/dd, and
        /// any other type yields the raw text. A position past the last Param, a missing node or a
        /// non-numeric Cod raises an exception, which Ejecutar turns into the Error state.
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
