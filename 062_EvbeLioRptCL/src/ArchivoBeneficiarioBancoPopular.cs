/*
 * Produces a fixed-width payment text file. Header lines come from the company account at the
 * debiting bank, followed by one detail line per employee payroll account whose cost centre
 * matches a prefix and, for some date ranges, whose account start date falls inside the range.
 * After the details, the detail count is written back into the file through SobreEscribir.
 * Inicializar must run before Ejecutar to supply the parameter XML and request code;
 * ResultadoParametro reads parameters by position, and stages report their status against the
 * request.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    using HG = EVROLIN.HG;
    public class ArchivoBeneficiarioBancoPopular : HG.BD.BaseBD, HG.Proceso.IArchivosPLanos
    {

        HG.Proceso.HerramientasReportes prcHerramientas;

        /// <summary>
        /// Kept as a field so the finally block can close it even after an exception inside the
        /// using block.
        /// </summary>
        IDbConnection cnBD;
        PeticionBD bdPeticion;
        UtilHG Funcion;
        /// <summary>
        /// Set by Inicializar; every status change is recorded against it.
        /// </summary>
        long CodPeticion;

        /// <summary>
        /// Both flags are copied from Inicializar; bCterEspeciales routes each line through
        /// ReemplazarCaracteresEspeciales.
        /// </summary>
        bool bCterEspeciales;
        bool bArchivoBase;

        /// <summary>
        /// Read on every ResultadoParametro call.
        /// </summary>
        string sParamXML = "";

        public ArchivoBeneficiarioBancoPopular(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
        }

        /// <summary>
        /// Matches a single-object callback signature; the argument is ignored.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            string sCodArchivo = "ArchivoBeneficiarioBancoPopular";
            string sTipoTramite = "0";
            string sCodAch = "0";

            string sTipoArchivo = "ArchivoBeneficiarioBancoPopular";

            StringBuilder sb = new StringBuilder();
            // Each EscribirLinea call returns a value that is passed into the next call, for
            // headers and details alike.
            long idLinea = 0;
            string sFechaPago;
            // numDetalles drives progress status, while valorTotal rises in step with it and
            // becomes the count given to SobreEscribir.
            decimal numDetalles = 0;
            decimal valorTotal = 0;

            try
            {
                using (IDbConnection dbConection = cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    #region Inicializar Generacion
                    prcHerramientas.inicializarGeneracionArchivo(sCodArchivo, sTipoArchivo, bArchivoBase);
                    #endregion

                    // Parameter 3 is written as text into the payment-date field of every line.
                    // Parameter 1 goes through its string form into a DateTime, so either a date
                    // parameter or text that DateTime.Parse accepts works; the result gives the
                    // header's yyyyMMdd date.
                    sFechaPago = ResultadoParametro(3).ToString();
                    DateTime FechaPago = DateTime.Parse(ResultadoParametro(1).ToString());

                    #region Encabezados

                    // Created without a connection; cnBD is assigned just before execution.
                    using (IDbCommand cmdData = Motor.CrearCommand())
                    {
                        // Parameter 0 selects the debiting bank and parameter 2 the legal person,
                        // while the company code is fixed at 1. The second column joins an alias
                        // of the account type with the account number.
                        cmdData.CommandText = @" Select Emp.PersonaJuridica as Empresa, (" + Motor.Sql.Owner() + " AliasNumero_FRTH('TIPOCUENTABANCO',bem.tipocuenta)" + Motor.Sql.Concat() + " bem.cuenta) AS CuentaE3,  Emp.NitPersonaJuridica as Nit From  PersonaJuridica_TPP Emp, BancosEmpresa_TCL BEm Where BEm.CodEmpresa=1 and emp.codpersonajuridica=" + Motor.CrearParam(cmdData, "PersonaJuridica") + " And BEm.CodBanco =" + Motor.CrearParam(cmdData, "BancoDebito") + "";

                        Motor.ValorParam(cmdData, "BancoDebito", ResultadoParametro(0));
                        Motor.ValorParam(cmdData, "PersonaJuridica", ResultadoParametro(2));

                        cmdData.Connection = cnBD;
                        using (IDataReader dr = cmdData.ExecuteReader())
                        {
                            // Every matching row produces its own header line, not just the first.
                            while (dr.Read())
                            {
                                sb.Clear();
                                sb.Append("01"); // 0    Tipo Registro

                                sb.Append(FechaPago.ToString("yyyyMMdd")); //2    Fecha Grabacion del Archivo
                                sb.Append(Funcion.LPad(dr.GetValue(0).ToString(), 16, ' '));
                                sb.Append(Funcion.RPad(dr.GetValue(1).ToString(), 12, ' ')); //18    Numero de Cuenta a Debitar
                                sb.Append(Funcion.RPad(dr.GetValue(2).ToString(), 10, ' ')); //28    31 Nit de la Empresa
                                // Fixed fillers follow: six | characters, 18 zeros and 12 spaces,
                                // then the payment date, 71 spaces, V and 40 spaces.
                                sb.Append("|".PadLeft(6, '|'));
                                sb.Append("000000000000000000");
                                sb.Append(" ".PadLeft(12, ' '));
                                sb.Append(Funcion.RPad(sFechaPago, 10, ' '));
                                sb.Append(" ".PadLeft(71, ' '));
                                sb.Append("V ");
                                sb.Append(" ".PadLeft(40, ' '));

                                if (bCterEspeciales)
                                    sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                prcHerramientas.GenerarNodoGuia(dr);

                                // Header lines pass true as the third EscribirLinea argument;
                                // detail lines pass false.
                                idLinea = prcHerramientas.EscribirLinea(sb, true, true, idLinea);
                            }
                        }
                    }//Fin CmdData
                    #endregion

                    #region Detalles

                    using (IDbCommand cmdData = Motor.CrearCommand())
                    {
                        // Read by column position: 1 document, 2 name, 3 CODACH, 4 account type, 5
                        // account number, 6 legal person's tax id. Column 0 is never read, and
                        // reordering the SELECT shifts the fields.
                        cmdData.CommandText = @"Select
                                                     2 TIPOREGISTRO,
                                                     EV.NumDocumento,
                                                     EV.EMPLEADO NOMBRE,
                                                     BAT.CODACH, 
                                                     IB.CODCUENTATIPO TIPOCUENTA,
                                                     IB.NUMCUENTA,
                                                     P.nitPERSONAJURIDICA
                                                     From
                                                     Empleado_VIPP ev
                                                     INNER JOIN EMPLEADO_TPP E ON E.CODEMPLEADO = EV.CODEMPLEADO
                                                     INNER JOIN VINCULACION_TPP V ON V.CODEMPLEADO = EV.CODEMPLEADO AND V.CODVINCULACIONESTADO = 1 AND V.FECHAINGRESOEMPRESA = (SELECT MAX(V2.FECHAINGRESOEMPRESA) FROM VINCULACION_TPP V2 WHERE V2.CODEMPLEADO=E.CODEMPLEADO AND V2.CODVINCULACIONESTADO = 1)
                                                     INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = V.NUMVINCULACION AND VD.TIPOREG = 2
                                                     INNER JOIN INFORMACIONBANCARIA_TPP IB ON IB.CODEMPLEADO = EV.CODEMPLEADO AND IB.CUENTANOMINA = 1
                                                     INNER JOIN BANCO_TH BAT ON BAT.CODBANCO=IB.CODBANCO
                                                     INNER JOIN PERSONAJURIDICA_TPP P ON P.CODPERSONAJURIDICA=" + Motor.CrearParam(cmdData, "PersonaJuridica") + @"
                                                     Where
                                                     vd.CodCentroCosto like (" + Motor.CrearParam(cmdData, "CentroCosto") + " " + Motor.Sql.Concat() + " '%')";
                        Motor.ValorParam(cmdData, "PersonaJuridica", ResultadoParametro(2));
                        Motor.ValorParam(cmdData, "CentroCosto", ResultadoParametro(4));
                        #region Fecha 
                        // Both pairs read parameters 5 and 6. The filter is added when neither
                        // bound is in January, or when both are in 2019 or later; for 2018-01-01
                        // to 2018-06-30 neither test holds, so no start-date filter applies.
                        DateTime FeInicial = (DateTime)ResultadoParametro(5);
                        DateTime FeFinal = (DateTime)ResultadoParametro(6);
                        DateTime FvInicial = (DateTime)ResultadoParametro(5);
                        DateTime FvFinal = (DateTime)ResultadoParametro(6);

                        if (FeInicial.Month != 1 && !(FeFinal.Month == 1))
                        {
                            cmdData.CommandText += " AND IB.FECHAINI BETWEEN " + Motor.CrearParam(cmdData, "FechaInicial") + " AND " + Motor.CrearParam(cmdData, "FechaFinal");
                            Motor.ValorParam(cmdData, "FechaInicial", ResultadoParametro(5));
                            Motor.ValorParam(cmdData, "FechaFinal", ResultadoParametro(6));
                        }
                        else if (FvInicial.Year >= 2019 && !(FvFinal.Year < 2019))
                        {
                            cmdData.CommandText += " AND IB.FECHAINI BETWEEN " + Motor.CrearParam(cmdData, "FechaInicial") + " AND " + Motor.CrearParam(cmdData, "FechaFinal");
                            Motor.ValorParam(cmdData, "FechaInicial", ResultadoParametro(5));
                            Motor.ValorParam(cmdData, "FechaFinal", ResultadoParametro(6));
                        }

                        #endregion Fecha

                        cmdData.Connection = cnBD;

                        using (IDataReader dr = cmdData.ExecuteReader())
                        {
                            // Two configuration values joined by a space, right-padded to 53 in
                            // every detail line.
                            string cuentaInterna = Motor.LeerConfiguracion(6107, "") + " " + Motor.LeerConfiguracion(6106, "");
                            #region Leer datos DataReader

                            while (dr.Read())
                            {
                                numDetalles++;
                                // Status is refreshed on the first row and on every 500th row.
                                if (numDetalles == 1 || numDetalles % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + numDetalles.ToString());

                                sb.Clear();

                                valorTotal += 1;
                                // Going by the column positions, sCodAch receives column 4
                                // (account type) and sTipoTramite receives column 5 (account
                                // number); empty values become a blank.
                                sCodAch = Funcion.Nvl(dr, 4, " ").ToString();
                                sTipoTramite = Funcion.Nvl(dr, 5, " ").ToString();

                                sb.Append("02");
                                sb.Append(Funcion.RPad(dr.GetValue(1).ToString(), 15, ' ')); // documento de identidad
                                sb.Append("000000000000000000");
                                sb.Append(Funcion.RPad(dr.GetValue(2).ToString().Trim(), 22, ' ')); // Nombre del Empleado 
                                // Fixed 00001 followed by the bank's CODACH, zero-padded to 4, or
                                // 0000 when CODACH is null.
                                sb.Append("00001" + Funcion.LPad(Funcion.Nvl(dr, 3, "0").ToString(), 4, '0'));
                                // The account type is passed to Decode with pairs A/33, 1/33,
                                // C/23, 2/23 and trailing 33.
                                sb.Append(Funcion.Decode(sCodAch, "A", "33", "1", "33", "C", "23", "2", "23", "33"));
                                sb.Append(Funcion.RPad(sTipoTramite, 17, ' '));
                                // Legal person's tax id, right-padded to 15.
                                sb.Append(Funcion.RPad(dr.GetValue(6).ToString(), 15, ' '));
                                sb.Append("  ");
                                sb.Append(Funcion.RPad(sFechaPago, 10, ' '));
                                sb.Append(Funcion.RPad(cuentaInterna, 53, ' '));
                                sb.Append("V ");
                                sb.Append(" ".PadLeft(40, ' '));

                                if (bCterEspeciales)
                                    sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                prcHerramientas.GenerarNodoGuia(dr);

                                idLinea = prcHerramientas.EscribirLinea(sb, true, false, idLinea);
                            }
                            #endregion
                        }
                    }//Fin CmdData
                    #endregion

                    //Actualiza N° de Registros
                    prcHerramientas.SobreEscribir(1, valorTotal.ToString().PadLeft(6, '0').Substring(0, 6));

                    #region TerminarGeneracionArchivo
                    // Ends generation before InsertarArchivoPlano stores the result as TXT under
                    // CodPeticion.
                    prcHerramientas.TerminarGeneracionArchivo();
                    #endregion

                    #region Insertar Archivo Base
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", (string)null);
                    #endregion

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");

                }

            }
            catch (Exception e)
            {
                // Any failure skips the remaining steps, so no file is inserted; the request is
                // set to Error with the full exception text.
                UtilHG.EventoCatch(e);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                // Closes only a connection still open; the using block has already disposed it on
                // the normal path.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }

        }
        /// <summary>
        /// Stores the XML and request code, copies both flags into the fields Ejecutar reads,
        /// creates a new PeticionBD and marks the request as starting.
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
        /// Reloads sParamXML on each call and returns the zero-based iIndex-th Param under
        /// PeticionReporte/Params: a DateTime parsed exactly as yyyy/MM/dd when TipoDato is F,
        /// otherwise the Valor text. An index past the last Param, or a non-decimal Cod, throws.
        /// </summary>
        object ResultadoParametro(int iIndex)
        {
            decimal iCodigo_Param;
            object sValorFinal;
            string sTipoDato;

            XmlDocument XMLDoc = new XmlDocument();
            XMLDoc.LoadXml(sParamXML);

            XmlNode root = XMLDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode nodoParams = root.SelectSingleNode("Params");
            XmlNode nodoParam = nodoParams.SelectNodes("Param")[iIndex];
            iCodigo_Param = decimal.Parse(nodoParam.SelectSingleNode("Cod").InnerText);
            sTipoDato = nodoParam.SelectSingleNode("TipoDato").InnerText.ToString();
            if (sTipoDato == "F")
                sValorFinal = DateTime.ParseExact(nodoParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                sValorFinal = nodoParam.SelectSingleNode("Valor").InnerText.ToString();

            return sValorFinal;
        }

    }
}
