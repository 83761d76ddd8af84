/*
 * Writes a fixed-layout text file with one line per active employee's payroll account, selected by
 * schema group, by cost-center prefix and by an optional date window. Inicializar stores the
 * parameter XML, the request code and the flags, and must run before Ejecutar. Ejecutar opens a
 * connection, starts the file, builds and runs the query, composes each line from the reader, then
 * finishes and registers the file and sets the request to Terminado. The line layout depends on
 * whether the row's bank code equals a configured value: such accounts go into a 16-character
 * composite block, and other banks use separate type and account fields. Exceptions set the
 * request to Error.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Data;
using System.Text;
using System.Xml;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Implements IArchivosPLanos: parameters arrive through Inicializar, and generation runs
    /// through either Ejecutar overload.
    /// </summary>
    public class ArchivoBeneficiarioBancoBBVA : BaseBD, IArchivosPLanos
    {
        private HerramientasReportes prcHerramientas;

        /// <summary>
        /// Assigned by the using block in Ejecutar and checked again in finally.
        /// </summary>
        private IDbConnection cnBD;
        private PeticionBD bdPeticion;
        /// <summary>
        /// Request identifier that every status change and the file registration use.
        /// </summary>
        private long CodPeticion;
        private bool bCterEspeciales;
        private bool bArchivoBase;
        private UtilHG Funcion;
        /// <summary>
        /// Empty until Inicializar; ResultadoParametro parses it again on every call.
        /// </summary>
        private string sParamXML = "";

        #region Constructores...

        public ArchivoBeneficiarioBancoBBVA(Motor MotorBD)
            : base(MotorBD)
        {
            //Inicializamos el Manejador de Reportes...
            prcHerramientas = new HerramientasReportes(this.Motor);
            //Peticiones
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
        }

        #endregion Constructores...

        #region IArchivosPLanos Members

        /// <summary>
        /// Ignores its argument and runs the parameterless overload.
        /// </summary>
        public void Ejecutar(Object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            string RptName = "ArchivoBeneficiarioBancoBBVA";
            string FichaCatalogo = "ArchivoBeneficiarioBancoBBVA"; //Ninguna por defecto...
            StringBuilder Detalle = new StringBuilder();
            string @sValorTemp = "";
            string @TipoEmpleado = "";
            string Detalle2 = "";
            // Counts rows only to space out progress updates.
            decimal decRegistro = 0;
            try
            {
                //Abrir la conexi n a la base de datos
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    //Inicializar el manejador de archivos planos
                    prcHerramientas.inicializarGeneracionArchivo(RptName, FichaCatalogo, bArchivoBase);

                    using (IDbCommand cmd = Motor.CrearCommand())
                    {
                        // Each employee joins one vinculacion: an active one (estado 1) whose
                        // FECHAINGRESOEMPRESA is the latest among the active ones. Two active
                        // records that share that date both join. Only detail rows with tiporeg 2
                        // and payroll accounts (CUENTANOMINA = 1) are kept. The loop reads columns
                        // by this select order, 0 through 9.
                        cmd.CommandText = "SELECT " + Motor.Sql.Owner() + "AliasNumero_FRTH('BBVATIPODOC', e.codtipodocumento),\r\n                                e.numdocumento,\r\n                                B.codbanco,\r\n                                ib.numcuenta,\r\n                                ib.codcuentatipo,\r\n                                VD.NUMVINCULACION,\r\n                                ev.empleado,\r\n                                e.direccion,\r\n                                e.email,\r\n                                b.codsuperbancaria                                \r\n                            FROM\r\n                                empleado_tpp e\r\n                                INNER JOIN empleado_vipp ev ON ev.codempleado = e.codempleado\r\n                                INNER JOIN INFORMACIONBANCARIA_TPP ib ON ib.CUENTANOMINA=1 AND IB.CODEMPLEADO = E.CODEMPLEADO\r\n                                INNER JOIN vinculacion_tpp v ON v.CODEMPLEADO=ib.CODEMPLEADO and v.CODVINCULACIONESTADO=1 AND V.FECHAINGRESOEMPRESA=(SELECT MAX(V2.FECHAINGRESOEMPRESA) FROM VINCULACION_TPP V2 WHERE V2.CODEMPLEADO=E.CODEMPLEADO AND V2.CODVINCULACIONESTADO=1)\r\n                                INNER JOIN vinculaciondet_tpp vd ON vd.tiporeg=2 AND vd.NUMVINCULACION=v.NUMVINCULACION\r\n                                INNER JOIN banco_th b ON ib.CODBANCO = b.CODBANCO \r\n                                INNER JOIN personajuridica_tpp pj ON pj.codpersonajuridica = 1\r\n                                INNER JOIN esquemagrupodet_tcl EG ON eg.codesquema = vd.codesquema    \r\n                            WHERE 1 = 1\r\n                                AND e.codempleado = v.codempleado\r\n                                AND vd.codcentrocosto LIKE " + Motor.CrearParam(cmd, "CentroCosto") + " " + Motor.Sql.Concat() + " '%'\r\n                                AND eg.codesquemagrupo = " + Motor.CrearParam(cmd, "Esquemas");

                        // Positions differ from the Agrario file: index 0 is Esquemas, 1 is
                        // CentroCosto, and 2 and 3 are the dates.
                        Motor.ValorParam(cmd, "Esquemas", ResultadoParametro(0));
                        Motor.ValorParam(cmd, "CentroCosto", ResultadoParametro(1));
                        // Date rule: a condition on IB.FECHAINI is added when neither date is in
                        // January, or else when both years are 2019 or later. Example:
                        // 2024/01/01–2024/03/31 fails the first test and passes the second, while
                        // a 2018 start adds no condition.
                        if (((DateTime)ResultadoParametro(2)).Month != 1 && ((DateTime)ResultadoParametro(3)).Month != 1)
                        {
                            cmd.CommandText += " AND " + Motor.Sql.TruncDate("IB.FECHAINI") + " BETWEEN " + Motor.CrearParam(cmd, "FechaInicial") + " AND " + Motor.CrearParam(cmd, "FechaFinal");
                            Motor.ValorParam(cmd, "FechaInicial", ResultadoParametro(2));
                            Motor.ValorParam(cmd, "FechaFinal", ResultadoParametro(3));
                        }
                        else
                        {
                            if (((DateTime)ResultadoParametro(2)).Year >= 2019 && ((DateTime)ResultadoParametro(3)).Year >= 2019)
                            {
                                cmd.CommandText += " AND " + Motor.Sql.TruncDate("IB.FECHAINI") + " BETWEEN " + Motor.CrearParam(cmd, "FechaInicial") + " AND " + Motor.CrearParam(cmd, "FechaFinal");
                                Motor.ValorParam(cmd, "FechaInicial", ResultadoParametro(2));
                                Motor.ValorParam(cmd, "FechaFinal", ResultadoParametro(3));
                            }
                            //Periodo sin parametros de fechas, osea de enero a enero, todos los registros...
                        }


                        // The connection is assigned only after the text and values are complete,
                        // just before execution.
                        cmd.Connection = cnBD;

                        using (IDataReader dr = cmd.ExecuteReader())
                        {
                            // Configured bank code, read once and compared with column 2 ignoring
                            // case.
                            string cuentaNal = Motor.LeerConfiguracion(6122, "");
                            while (dr.Read())
                            {
                                decRegistro++;
                                // Status update on row 1 and on every 500th row.
                                if (decRegistro == 1 || decRegistro % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + decRegistro.ToString());

                                Detalle.Clear();
                                @sValorTemp = Funcion.Nvl(dr, 3, "0").ToString();
                                @TipoEmpleado = Funcion.Nvl(dr, 4, "0").ToString();
                                // The arguments are laid out as the value, then search/result
                                // pairs, then a default: "A" or "1" give "02", "C" or "2" give
                                // "01", and anything else gives "02".
                                @TipoEmpleado = (string)Funcion.Decode(@TipoEmpleado, "A", "02", "1", "02", "C", "01", "2", "01", "02");

                                // For the configured bank, the account is zero-filled to 10. Its
                                // first four characters, "00", the mapped type, "00" and its last
                                // six characters follow. Example: "123456789" with type "A"
                                // becomes "0123" + "00" + "02" + "00" + "456789".
                                if (dr.GetValue(2).ToString().Equals(cuentaNal, StringComparison.OrdinalIgnoreCase))
                                {
                                    Detalle2 = Funcion.Substr(Funcion.LPad(@sValorTemp, 10, '0'), 1, 4);
                                    Detalle2 += "00";
                                    Detalle2 += @TipoEmpleado;
                                    Detalle2 += "00";
                                    Detalle2 += Funcion.Substr(Funcion.LPad(@sValorTemp, 10, '0'), -6);
                                }
                                else
                                {
                                    // Sixteen zeros, the same width as the composite block, for
                                    // every other bank.
                                    Detalle2 = "0000000000000000";
                                }

                                // Document type alias width 2, document number width 15 filled
                                // with '0', then the two literal digits.
                                Detalle.Append(Funcion.LPad(Funcion.Nvl(dr, 0, "0").ToString(), 2, '0'));
                                Detalle.Append(Funcion.LPad(dr.GetValue(1).ToString(), 15, '0'));
                                Detalle.Append("0");
                                Detalle.Append("1");
                                //Recortar a bancos de 4 dígitos...
                                Detalle.Append(Funcion.LPad(dr.GetValue(9).ToString(), 4, '0'));
                                //La relaci n de una cuenta en BBVA + cuentas de otros bancos
                                Detalle.Append(Detalle2);
                                // For the configured bank, type "00" and 17 zeros are written,
                                // since its account is already in the composite block. Other banks
                                // get the mapped type and the account padded to 17.
                                Detalle.Append((string)Funcion.Decode(dr.GetValue(2).ToString(), cuentaNal, "00", @TipoEmpleado));
                                Detalle.Append((string)Funcion.Decode(dr.GetValue(2).ToString(), cuentaNal, "00000000000000000", Funcion.RPad(@sValorTemp, 17, ' ')));
                                // Fixed zero-filled fields of widths 13, 2, 8 and 4 come next.
                                Detalle.Append("0000000000000");
                                Detalle.Append("00");
                                Detalle.Append("00000000");

                                Detalle.Append("0000"); //Longitug 4
                                // Columns 6 and 7 padded to 36, a blank 36, column 8 padded to 48,
                                // and the two literals padded to 40 each.
                                Detalle.Append(Funcion.RPad(dr.GetValue(6).ToString(), 36, ' ')); //Longitug 36
                                Detalle.Append(Funcion.RPad(dr.GetValue(7).ToString(), 36, ' ')); //Longitug 36
                                Detalle.Append(Funcion.RPad(" ", 36, ' ')); //Longitug 36
                                Detalle.Append(Funcion.RPad(dr.GetValue(8).ToString(), 48, ' ')); //Longitug 48
                                Detalle.Append(Funcion.RPad("prenotificacion", 40, ' ')); //Longitug 40
                                Detalle.Append(Funcion.RPad("alta", 40, ' ')); //Longitug 40                                    
                                //Reemplazo de Caracteres Especiales...
                                if (bCterEspeciales)
                                    Detalle = this.prcHerramientas.ReemplazarCaracteresEspeciales(Detalle);

                                //Agregar Nodo para enviar correo con esta informacion...
                                prcHerramientas.GenerarNodoGuia(dr);
                                // Runs after GenerarNodoGuia has taken the same row.
                                prcHerramientas.EscribirLinea(Detalle, true, false, 0);
                            }//while (dr.Read())...
                        }//Using...
                    }
                    //Terminar la generaci n del archivo
                    prcHerramientas.TerminarGeneracionArchivo();
                    //Insertar en la BD el registro del archivo plano generado
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    //Peticion...
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }//Try
            catch (Exception ex)
            {
                // Stores the full exception text on the request and does not rethrow.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes the connection if it is still open after the using block.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();

            }
        }

        /// <summary>
        /// Procedimiento del IArchivosPLanos para entregarle los parametros que los reportes necesitan...
        /// </summary>
        /// <param name="ParamXML">Parametros del reporte</param>
        /// <param name="pCodPeticion">Codigo de la Peticion</param>
        /// <param name="CterEspeciales">Parametro especial para reemplazar cateres especiales</param>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            // Only stores the values; parsing waits until ResultadoParametro runs.
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // Replaces the constructor's instance and marks the request as starting.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");

        }

        #endregion IArchivosPLanos Members

        private object ResultadoParametro(int iIndex)
        {
            // Same reader as the Agrario file: it reloads the XML and takes the zero-based Param
            // at iIndex. It returns a DateTime for TipoDato F (yyyy/MM/dd) and the raw string
            // otherwise. A missing node or an index past the list throws.
            decimal intCodigo;
            object oValor;
            string sTipoDato;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(sParamXML);
            XmlNode xmlPeticionReporte = xmlDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode xmlParam = xmlPeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            intCodigo = decimal.Parse(xmlParam.SelectSingleNode("Cod").InnerText);
            sTipoDato = xmlParam.SelectSingleNode("TipoDato").InnerText.ToString();
            if (sTipoDato == "F")
                oValor = DateTime.ParseExact(xmlParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oValor = xmlParam.SelectSingleNode("Valor").InnerText.ToString();
            return oValor;
        }
    }

}
