/*
 * Builds a comma-separated text file of severance contribution detail, one line per employee row,
 * for one fund, process type, payroll code, origin and scheme group. Inicializar must run first:
 * it stores the request XML, the request code and the two flags, and marks the request as in
 * process. Ejecutar reads six positional parameters from that XML through ResultadoParametro. It
 * runs one joined query and shapes each row according to the format code (1 to 4). Each line goes
 * to HerramientasReportes, which writes and then registers the file. The request ends as finished,
 * or as an error carrying the exception text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.Rpt.CL;
using System.Xml;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Keeps per-request state in fields: the request code, the XML and the two flags are set by
    /// Inicializar and read by Ejecutar and ResultadoParametro.
    /// </summary>
    public class CesantiasArchivoFNA : BaseBD, IArchivosPLanos
    {
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Opened inside Ejecutar's using block and also checked in its finally block, so it lives
        /// as a field rather than a local.
        /// </summary>
        IDbConnection cnBD;
        PeticionBD bdPeticion;
        UtilHG Funcion;
        UtilRptBD Util;
        /// <summary>
        /// Request identifier used to register the generated file and to move the request between
        /// the in-process, finished and error states.
        /// </summary>
        long CodPeticion;
        bool bCterEspeciales;
        /// <summary>
        /// Passed to both inicializarGeneracionArchivo and InsertarArchivoPlano, so the same value
        /// governs how the file is started and how it is stored.
        /// </summary>
        bool bArchivoBase;
        string sParamXML;
        /// <summary>
        /// Builds the report helpers over the same Motor; bdPeticion built here is replaced again
        /// in Inicializar.
        /// </summary>
        public CesantiasArchivoFNA(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }
        
        /// <summary>
        /// The argument is ignored; this overload only forwards to the parameterless Ejecutar.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }
        /// <summary>
        /// Exceptions thrown anywhere inside, including bad parameter XML or unparsable values, are
        /// caught below and recorded against the request rather than rethrown.
        /// </summary>
        public void Ejecutar()
        {

            string nombreArchivoPlano = "CesantiasArchivoPlano";
            string nombrePlantilla = "CesantiasArchivo";
            string separador = ",";
            StringBuilder Linea = new StringBuilder();

            int iFormato = 0;
            string Periodo = "";
            string FechaCondicion = "";

            int iRegGenerados = 0;

            IDbCommand cmdE;

            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    prcHerramientas.inicializarGeneracionArchivo(nombreArchivoPlano, nombrePlantilla, bArchivoBase);

                    // Parameter 5 selects the line layout and must parse as an integer, or the run
                    // ends in the error state. A value outside 1 to 4 matches no branch below, so
                    // every row is still written but as an empty line.
                    iFormato = int.Parse(ResultadoParametro(5).ToString());

                    using (cmdE = Motor.CrearCommand())
                    {
                        // The loop reads some columns by ordinal: 11 Year, 12 Mes, 13
                        // FechaIngresoNomina and 17 FechaRetiro. Reordering the select list
                        // therefore changes what those reads return. CodCiudad keeps the last
                        // three characters of the city code, left-padded with '0'. Year and Mes
                        // are characters 1-4 and 5-6 of CodNomina, so a code starting "202403"
                        // gives 2024 and 03. Nombres joins both given names with no space between
                        // them.
                        cmdE.CommandText = " Select em.NitEmpresa, e.NumDocumento, e.CodTipoDocumento TipoDocumento, ev.Apellido1 PrimerApellido, ev.Apellido2 SegundoApellido, ev.Nombre1||ev.Nombre2 Nombres, c.CodDepartamento, lpad(nvl(substr(c.CodCiudad,-3),c.CodCiudad),3,'0') as CodCiudad, vd.Basico, Csd.Base, Csd.Aporte, substr(Cs.CodNomina,1,4) as Year, substr(Cs.CodNomina,5,2) as Mes, v.FechaIngresoNomina, to_char(v.FechaIngresoNomina,'mm') as MesIngreso, to_char(v.FechaIngresoNomina,'dd') as DiaIngreso, to_char(v.FechaIngresoNomina,'yyyy') as YearIngreso, CsD.FechaRetiro, CsD.Estado, CsD.Consolidadas, CsD.Aplicadas, CsD.Ajuste, CsD.SignoAjuste"
                            + " from Cesantia_TCL Cs,CesantiaDet_TCL CsD,Empleado_TPP e,Empleado_VIPP ev,Vinculacion_TPP v, VinculacionDet_TPP vd,Ciudad_TH c,Empresa_TPP em"
                            + " Where CsD.CodNomina=Cs.CodNomina and CsD.CodFondo=Cs.CodFondo and CsD.TipoProceso=Cs.TipoProceso and CsD.Procedencias=Cs.Procedencias"
                            + " And e.CodEmpleado=CsD.CodEmpleado And ev.CodEmpleado=e.CodEmpleado And v.NumVinculacion=CsD.NumVinculacion And vd.NumVinculacion=CsD.NumVinculacion And vd.VinculacionDet=CsD.VinculacionDet"
                            + " And c.CodCiudad=vd.CodCiudadUbicacionLaboral And em.CodEmpresa=1"
                            + " and Cs.CodFondo=" + Motor.CrearParam(cmdE, "CodFondo")
                            + " and Cs.TipoProceso=" + Motor.CrearParam(cmdE, "TipoProceso")
                            + " and Cs.CodNomina=" + Motor.CrearParam(cmdE, "Liquidacion")
                            + " and Cs.Procedencias=" + Motor.CrearParam(cmdE, "Procedencias")
                            + " and Exists(Select * From EsquemaGrupoDet_TCL e Where e.CodEsquema = CsD.CodEsquema and e.CodEsquemaGrupo=" + Motor.CrearParam(cmdE, "Esquemas") + ")";

                        // Positional mapping of request parameters: index 0 is the payroll code, 1
                        // the fund, 2 the process type, 3 the scheme group, 4 the origin. Index 5
                        // is read separately as the format.
                        Motor.ValorParam(cmdE, "CodFondo", ResultadoParametro(1));
                        Motor.ValorParam(cmdE, "TipoProceso", ResultadoParametro(2));
                        Motor.ValorParam(cmdE, "Liquidacion", ResultadoParametro(0));
                        Motor.ValorParam(cmdE, "Esquemas", ResultadoParametro(3));
                        Motor.ValorParam(cmdE, "Procedencias", ResultadoParametro(4));
                        cmdE.Connection = cnBD;

                        using (IDataReader dtE = cmdE.ExecuteReader())
                        {
                            while (dtE.Read())
                            {
                                iRegGenerados += 1;

                                //Calculando el periodo en caso que la liquidación sea con vigencia del año anterior
                                if (int.Parse(dtE.GetValue(11).ToString()) == DateTime.Parse(dtE.GetValue(13).ToString()).Year)
                                {
                                    // Periodo gets the hire date only when the payroll year and
                                    // month both equal the hire year and month. For example,
                                    // payroll 2024/03 with hire date 2024-03-15 gives
                                    // "03/15/2024". Any other combination gives the blank filler
                                    // from Funcion.LPad. Only format 4 writes Periodo.
                                    if (int.Parse(dtE.GetValue(12).ToString()) == DateTime.Parse(dtE.GetValue(13).ToString()).Month)
                                        Periodo = DateTime.Parse(dtE.GetValue(13).ToString()).ToString("MM/dd/yyyy");
                                    else Periodo = Funcion.LPad(" ", 10, ' ');
                                }
                                else Periodo = Funcion.LPad(" ", 10, ' ');

                                // FechaCondicion is the retirement date as MM/dd/yyyy, or the
                                // blank filler when column 17 is null; it feeds formats 2, 3 and
                                // 4.
                                if (!dtE.IsDBNull(17))
                                    FechaCondicion = DateTime.Parse(dtE.GetValue(17).ToString()).ToString("MM/dd/yyyy");
                                else FechaCondicion = Funcion.LPad(" ", 10, ' ');

                                // The same StringBuilder is reused for every row, so it is emptied
                                // first; otherwise each line would carry all earlier rows.
                                Linea.Remove(0, Linea.Length);

                                // Format 1 pads amounts with spaces to 12 characters. It splits
                                // the hire date into three separated fields, so March 15, 2024
                                // becomes "03/,15/,2024,". The retirement date comes from
                                // ValidarNulo with a ten-space default. PadLeft and PadRight never
                                // truncate, so longer values go out at full length.
                                if (iFormato == 1)
                                {
                                    Linea.Append(dtE["NitEmpresa"].ToString().Trim().PadLeft(14, '0') + separador);
                                    Linea.Append(dtE["NumDocumento"].ToString().Trim().PadLeft(11, '0') + separador);
                                    // The document type code is translated through the
                                    // CESANTIPODOC alias list before padding to two characters.
                                    Linea.Append(Util.AliasNumero("CESANTIPODOC", dtE["TipoDocumento"].ToString(), " ").PadRight(2, ' ') + separador);
                                    Linea.Append(dtE["PrimerApellido"].ToString().Trim().PadRight(25, ' ') + separador);
                                    Linea.Append(dtE["SegundoApellido"].ToString().Trim().PadRight(25, ' ') + separador);
                                    Linea.Append(dtE["Nombres"].ToString().PadRight(64, ' ') + separador);

                                    Linea.Append(dtE["CodDepartamento"]?.ToString() + separador);
                                    Linea.Append(dtE["CodCiudad"]?.ToString() + separador);
                                    Linea.Append(dtE["Basico"].ToString().PadLeft(12, ' ') + separador);
                                    Linea.Append(dtE["Base"].ToString().PadLeft(12, ' ') + separador);
                                    Linea.Append(dtE["Aporte"].ToString().PadLeft(12, ' ') + separador);
                                    Linea.Append(dtE["Year"]?.ToString() + separador);
                                    Linea.Append(dtE["Mes"]?.ToString() + separador);
                                    Linea.Append(dtE["MesIngreso"].ToString().PadLeft(2, '0') + "/" + separador);
                                    Linea.Append(dtE["DiaIngreso"].ToString().PadLeft(2, '0') + "/" + separador);
                                    Linea.Append(dtE["YearIngreso"].ToString().PadLeft(4, '0') + separador);

                                    Linea.Append(prcHerramientas.ValidarNulo(dtE, "FechaRetiro", "          ") + separador);

                                    Linea.Append(dtE["Estado"]?.ToString() + separador);
                                    Linea.Append(dtE["Consolidadas"].ToString().PadLeft(12, '0') + separador);
                                    Linea.Append(dtE["Aplicadas"].ToString().PadLeft(12, '0') + separador);
                                    Linea.Append(dtE["Ajuste"].ToString().PadLeft(12, '0') + separador);
                                    // SignoAjuste closes the line with no trailing separator, as
                                    // in every format.
                                    Linea.Append(dtE["SignoAjuste"]);
                                }
                                // Format 2 matches format 1 except for the hire and retirement
                                // dates. The hire date is one MM/dd/yyyy field. The retirement
                                // field is whatever Funcion.Decode returns for Funcion.Nvl of
                                // column 17, with "S", ten spaces and FechaCondicion as arguments.
                                if (iFormato == 2)
                                {
                                    Linea.Append(dtE["NitEmpresa"].ToString().Trim().PadLeft(14, '0') + separador);
                                    Linea.Append(dtE["NumDocumento"].ToString().Trim().PadLeft(11, '0') + separador);
                                    Linea.Append(Util.AliasNumero("CESANTIPODOC", dtE["TipoDocumento"].ToString(), " ").PadRight(2, ' ') + separador);
                                    Linea.Append(dtE["PrimerApellido"].ToString().Trim().PadRight(25, ' ') + separador);
                                    Linea.Append(dtE["SegundoApellido"].ToString().Trim().PadRight(25, ' ') + separador);
                                    Linea.Append(dtE["Nombres"].ToString().PadRight(64, ' ') + separador);

                                    Linea.Append(dtE["CodDepartamento"]?.ToString() + separador);
                                    Linea.Append(dtE["CodCiudad"]?.ToString() + separador);
                                    Linea.Append(dtE["Basico"].ToString().PadLeft(12, ' ') + separador);
                                    Linea.Append(dtE["Base"].ToString().PadLeft(12, ' ') + separador);
                                    Linea.Append(dtE["Aporte"].ToString().PadLeft(12, ' ') + separador);
                                    Linea.Append(dtE["Year"]?.ToString() + separador);
                                    Linea.Append(dtE["Mes"]?.ToString() + separador);
                                    Linea.Append(DateTime.Parse(dtE.GetValue(13).ToString()).ToString("MM/dd/yyyy") + separador);

                                    Linea.Append(Funcion.Decode(Funcion.Nvl(dtE, 17, "S").ToString(), "S", "          ", FechaCondicion)?.ToString() + separador);

                                    Linea.Append(dtE["Estado"]?.ToString() + separador);
                                    Linea.Append(dtE["Consolidadas"].ToString().PadLeft(12, '0') + separador);
                                    Linea.Append(dtE["Aplicadas"].ToString().PadLeft(12, '0') + separador);
                                    Linea.Append(dtE["Ajuste"].ToString().PadLeft(12, '0') + separador);
                                    Linea.Append(dtE["SignoAjuste"]);
                                }
                                // Format 3 repeats format 2 but left-pads Basico, Base and Aporte
                                // with '0' instead of spaces.
                                if (iFormato == 3)
                                {
                                    Linea.Append(dtE["NitEmpresa"].ToString().Trim().PadLeft(14, '0') + separador);
                                    Linea.Append(dtE["NumDocumento"].ToString().Trim().PadLeft(11, '0') + separador);
                                    Linea.Append(Util.AliasNumero("CESANTIPODOC", dtE["TipoDocumento"].ToString(), " ").PadRight(2, ' ') + separador);
                                    Linea.Append(dtE["PrimerApellido"].ToString().Trim().PadRight(25, ' ') + separador);
                                    Linea.Append(dtE["SegundoApellido"].ToString().Trim().PadRight(25, ' ') + separador);
                                    Linea.Append(dtE["Nombres"].ToString().PadRight(64, ' ') + separador);

                                    Linea.Append(dtE["CodDepartamento"]?.ToString() + separador);
                                    Linea.Append(dtE["CodCiudad"]?.ToString() + separador);
                                    Linea.Append(dtE["Basico"].ToString().PadLeft(12, '0') + separador);
                                    Linea.Append(dtE["Base"].ToString().PadLeft(12, '0') + separador);
                                    Linea.Append(dtE["Aporte"].ToString().PadLeft(12, '0') + separador);
                                    Linea.Append(dtE["Year"]?.ToString() + separador);
                                    Linea.Append(dtE["Mes"]?.ToString() + separador);
                                    Linea.Append(DateTime.Parse(dtE.GetValue(13).ToString()).ToString("MM/dd/yyyy") + separador);

                                    Linea.Append(Funcion.Decode(Funcion.Nvl(dtE, 17, "S").ToString(), "S", "          ", FechaCondicion)?.ToString() + separador);

                                    Linea.Append(dtE["Estado"]?.ToString() + separador);
                                    Linea.Append(dtE["Consolidadas"].ToString().PadLeft(12, '0') + separador);
                                    Linea.Append(dtE["Aplicadas"].ToString().PadLeft(12, '0') + separador);
                                    Linea.Append(dtE["Ajuste"].ToString().PadLeft(12, '0') + separador);
                                    Linea.Append(dtE["SignoAjuste"]);
                                }
                                // Format 4 zero-pads the amounts like format 3. It writes Periodo
                                // in place of the hire date and FechaCondicion directly as the
                                // retirement field.
                                if (iFormato == 4)
                                {
                                    Linea.Append(dtE["NitEmpresa"].ToString().Trim().PadLeft(14, '0') + separador);
                                    Linea.Append(dtE["NumDocumento"].ToString().Trim().PadLeft(11, '0') + separador);
                                    Linea.Append(Util.AliasNumero("CESANTIPODOC", dtE["TipoDocumento"].ToString(), " ").PadRight(2, ' ') + separador);
                                    Linea.Append(dtE["PrimerApellido"].ToString().Trim().PadRight(25, ' ') + separador);
                                    Linea.Append(dtE["SegundoApellido"].ToString().Trim().PadRight(25, ' ') + separador);
                                    Linea.Append(dtE["Nombres"].ToString().PadRight(64, ' ') + separador);

                                    Linea.Append(dtE["CodDepartamento"]?.ToString() + separador);
                                    Linea.Append(dtE["CodCiudad"]?.ToString() + separador);
                                    Linea.Append(dtE["Basico"].ToString().PadLeft(12, '0') + separador);
                                    Linea.Append(dtE["Base"].ToString().PadLeft(12, '0') + separador);
                                    Linea.Append(dtE["Aporte"].ToString().PadLeft(12, '0') + separador);
                                    Linea.Append(dtE["Year"]?.ToString() + separador);
                                    Linea.Append(dtE["Mes"]?.ToString() + separador);
                                    Linea.Append(Periodo + separador);
                                    Linea.Append(FechaCondicion + separador);
                                    Linea.Append(dtE["Estado"]?.ToString() + separador);
                                    Linea.Append(dtE["Consolidadas"].ToString().PadLeft(12, '0') + separador);
                                    Linea.Append(dtE["Aplicadas"].ToString().PadLeft(12, '0') + separador);
                                    Linea.Append(dtE["Ajuste"].ToString().PadLeft(12, '0') + separador);
                                    Linea.Append(dtE["SignoAjuste"]);
                                }
                                // Special-character replacement runs on the finished line, after
                                // padding, so it acts on the padded text; the helper returns the
                                // builder that is used from here on.
                                if (bCterEspeciales) Linea = prcHerramientas.ReemplazarCaracteresEspeciales(Linea);

                                // Called once per row while the reader is still positioned on that
                                // row, before the line is written.
                                prcHerramientas.GenerarNodoGuia(dtE);
                                prcHerramientas.EscribirLinea(Linea, true);

                            }
                        }
                    }



                    // Only reached when every row was written without an exception; the file is
                    // closed, stored as TXT under the request code, and the request is marked
                    // finished.
                    prcHerramientas.TerminarGeneracionArchivo();
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                // The full exception text, not just its message, is saved as the request's status
                // detail.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes the connection if it is still open when control leaves, whether after
                // success or after an error.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }

        }
        /// <summary>
        /// Must be called before Ejecutar, since ResultadoParametro parses sParamXML and every
        /// status change uses CodPeticion. It also sets the request to the in-process state at
        /// once.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // Recreated here so status changes for this request use a fresh PeticionBD over the
            // current Motor.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        /// <summary>
        /// Reparses the whole XML on every call, six times per run. It takes the first
        /// PeticionReporte element, then its Params child, then the zero-based iIndex-th Param. A
        /// missing element or index throws, and Ejecutar turns that into the error state.
        /// </summary>
        object ResultadoParametro(int iIndex)
        {
            decimal iCodParametro;
            object Resultado;
            string sTipoDato;

            XmlDocument xmlPeticion = new XmlDocument();
            xmlPeticion.LoadXml(sParamXML);
            XmlNode xmlRaiz = xmlPeticion.GetElementsByTagName("PeticionReporte")[0];

            XmlNode nParam = xmlRaiz.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            // Cod must parse as a decimal, or the call throws even though only the value is
            // returned.
            iCodParametro = decimal.Parse(nParam.SelectSingleNode("Cod").InnerText);
            sTipoDato = nParam.SelectSingleNode("TipoDato").InnerText.ToString();

            // Type "F" marks a date that must be written exactly as yyyy/MM/dd, for example
            // "2024/03/31", and is returned as a DateTime. Every other type returns the raw Valor
            // text as a string.
            if (sTipoDato == "F")
                Resultado = DateTime.ParseExact(nParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                Resultado = nParam.SelectSingleNode("Valor").InnerText.ToString();

            return Resultado;
        }
    }


}
