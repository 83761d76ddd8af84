/*
 * Builds a fixed-width payment file with one line per group of employee, bank and account,
 * carrying the net amount of a payroll liquidation. Ejecutar runs the main query with five XML
 * parameters and reads sender values from configuration. For each row it looks up the employee
 * code by document number and asks traerTutor for a guardian record in force at the start of the
 * liquidation month. If a guardian account exists, the guardian's document, bank, account and name
 * replace the employee's in the line. Inicializar must run first, since it supplies the parameter
 * XML, request code and flags.
 */
using System;
using System.Linq;
using System.Data;
using System.Text;
using System.Xml;
using System.Globalization;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Used through IArchivosPLanos: Inicializar first, then Ejecutar.
    /// </summary>
    public class ArchivoMaestroBancoBBVA : BaseBD, IArchivosPLanos
    {
        #region Atributos

        /// <summary>
        /// Drives the file lifecycle: inicializarGeneracionArchivo, then EscribirLinea per row,
        /// then TerminarGeneracionArchivo and InsertarArchivoPlano.
        /// </summary>
        HerramientasReportes prcHerramientas;

        /// <summary>
        /// Set inside Ejecutar's using so the finally block can reach and close it.
        /// </summary>
        IDbConnection cnBD;
        /// <summary>
        /// Created again in Inicializar; it carries the request's Error and Terminado states.
        /// </summary>
        PeticionBD bdPeticion;
        long CodPeticion;
        /// <summary>
        /// When true, each line passes through ReemplazarCaracteresEspeciales before being written.
        /// </summary>
        bool bCterEspeciales;
        /// <summary>
        /// Passed unchanged to file initialization and insertion.
        /// </summary>
        bool bArchivoBase;

        UtilHG Funcion;
        #endregion


        #region Constructores

        public ArchivoMaestroBancoBBVA(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(this.Motor);
            bdPeticion = new PeticionBD(this.Motor);
            Funcion = new UtilHG();
        }

        #endregion

        #region Metodos Interface

        /// <summary>
        /// Interface overload; the argument is ignored.
        /// </summary>
        public void Ejecutar(object o)
        {
            this.Ejecutar();
        }

        public void Ejecutar()
        {
            string Reporte = "ArchivoMaestroBancoBBVA";
            string Archivo = "ArchivoMaestroBancoBBVA";
            StringBuilder sb;
            // These hold the 16-character office/account block and the employee and guardian
            // values for the current row; each row overwrites them.
            string sctaPago = "";
            string sTipoCta = "";
            string sOficina = "";
            var sNumeroCuentaTutor = "";
            var sCodBancoTutor = "";
            var sCodCuentaTutor = "";
            var sIdTutor = "";
            var sTipoDocTutor = "";
            var sNombreCompletoTutor = "";



            try
            {
                // The local and the field share one connection so the finally block can close it
                // after a failure.
                using (IDbConnection cnBD = this.cnBD = this.Motor.CrearConnection())
                {
                    cnBD.Open();

                    prcHerramientas.inicializarGeneracionArchivo(Reporte, Archivo, this.bArchivoBase);

                    // Created without a connection; the connection is attached before
                    // ExecuteReader.
                    using (IDbCommand cmd = this.Motor.CrearCommand())
                    {

                        // Sums sumaingresos minus sumaegresos for each group. Filters are the
                        // liquidation, the bank group and the cost center prefix, plus an EXISTS
                        // on the schema group and the origin group. Indexes used later: 0 aliased
                        // document type, 1 document number, 2 bank code, 3 account, 4 account
                        // type, 5 net sum, 6 name, 7 address, 8 email, 9 CODSUPERBANCARIA.
                        cmd.CommandText = "Select "
                                            + Motor.Sql.Owner() + "AliasNumero_FRTH('BBVATIPODOC',e.codtipodocumento), "
                                            + "e.numdocumento, "
                                            + "bg.codbanco, "
                                            + "lb.numcuenta, "
                                            + "lb.tipocuenta, "
                                            + "sum(s.sumaingresos-s.sumaegresos), "
                                            + "ev.empleado, "
                                            + "e.direccion, "
                                            + "e.email, "
                                            + "b.CODSUPERBANCARIA "
                                        + "from "
                                            + "liquidacionbase_tcl lb, "
                                            + "vinculaciondet_tpp vd, "
                                            + "sumaingresosegresos_vicl s, "
                                            + "empleado_tpp e, "
                                            + "empleado_vipp ev, "
                                            + "bancogrupodet_tcl bg, "
                                            + "banco_th b "
                                        + "where "
                                            + " s.numvinculacion=lb.numvinculacion "
                                            + "and s.codnomina=lb.codnomina "
                                            + "and vd.numvinculacion=lb.numvinculacion "
                                            + "and vd.vinculaciondet=lb.vinculaciondet "
                                            + "and e.codempleado=vd.codempleado "
                                            + "and ev.codempleado=e.codempleado "
                                            + "and bg.codbanco=lb.codbanco "
                                            + "and lb.codnomina=" + Motor.CrearParam(cmd, "Liquidacion") + " "
                                            + "and bg.codbancogrupo=" + Motor.CrearParam(cmd, "BancoGrupo") + " "
                                            + "and vd.codcentrocosto like " + Motor.CrearParam(cmd, "CentroCosto")
                                            + Motor.Sql.Concat() + "'%' "
                                            + "and bg.codbanco = b.codbanco "
                                            + " AND "
                                            + "exists "
                                            + "( "
                                            + " select * "
                                            + " from "
                                            + " esquemagrupodet_tcl eg,"
                                            + " grupoprocedenciadet_tcl pg "
                                            + " where "
                                            + " eg.codesquema=vd.codesquema "
                                            + " and pg.codprocedencia=s.codprocedencia "
                                            + " and eg.codesquemagrupo=" + Motor.CrearParam(cmd, "Esquemas") + " "
                                            + " and pg.codgrupoprocedencia=" + Motor.CrearParam(cmd, "Procedencias")
                                            + " )"
                                            + "group by e.codtipodocumento, e.numdocumento, bg.codbanco, lb.numcuenta, lb.tipocuenta, ev.empleado, e.direccion, e.email, b.CODSUPERBANCARIA";

                        // The XML parameters must be in this order: liquidation, bank group,
                        // schema group, origin group, cost center.
                        Motor.ValorParam(cmd, "Liquidacion", this.ResultadoParametro(0));
                        Motor.ValorParam(cmd, "BancoGrupo", this.ResultadoParametro(1));
                        Motor.ValorParam(cmd, "Esquemas", this.ResultadoParametro(2));
                        Motor.ValorParam(cmd, "Procedencias", this.ResultadoParametro(3));
                        Motor.ValorParam(cmd, "CentroCosto", this.ResultadoParametro(4));
                        cmd.Connection = cnBD;



                        using (IDataReader x = cmd.ExecuteReader())
                        {

                            // Configuration 6122 is compared with bank codes to tell whether
                            // payment goes to the same bank as the sender.
                            String TerceroEnvia = Motor.LeerConfiguracion(6122, "");
                            // Configuration 6107 and 6106 are joined with no separator to make the
                            // sender name.
                            String NombreEnvia = Motor.LeerConfiguracion(6107, "") + Motor.LeerConfiguracion(6106, "");
                            // A single builder is reused for every row and cleared before each
                            // one.
                            sb = new StringBuilder();
                            while (x.Read())
                            {
                                DateTime fechacalculo;
                                // The first six characters of the liquidation parameter plus "01"
                                // are parsed as yyyyMMdd, giving the first day of that month. If
                                // parsing fails, fechacalculo stays DateTime.MinValue; a value
                                // shorter than six characters makes Substring throw.
                                DateTime.TryParseExact(this.ResultadoParametro(0).ToString().Substring(0, 6) + "01", "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out fechacalculo);

                                #region  Tutor 


                                // The employee code is looked up by document number on a separate
                                // connection for each row. With no match, Convert.ToString on the
                                // null scalar gives an empty string, which traerTutor then uses as
                                // the code.
                                string sEmpleado;
                                using (IDbConnection cnEmpleado = this.Motor.CrearConnection())
                                {
                                    using (IDbCommand cmdEmpleado = this.Motor.CrearCommand(cnEmpleado))
                                    {
                                        cnEmpleado.Open();
                                        cmdEmpleado.CommandText = "select CODEMPLEADO from EMPLEADO_TPP where NUMDOCUMENTO = " + Motor.CrearParam(cmdEmpleado, "NumDocumento") + " ";
                                        Motor.ValorParam(cmdEmpleado, "NumDocumento", x["NUMDOCUMENTO"].ToString());
                                        sEmpleado = Convert.ToString(cmdEmpleado.ExecuteScalar());
                                    }
                                }
                                // All six values are empty when no guardian record matches the
                                // month start; that emptiness selects the employee branches below.
                                var infomaciontutor = traerTutor(sEmpleado, fechacalculo);
                                sNumeroCuentaTutor = infomaciontutor.Item1;
                                sCodBancoTutor = infomaciontutor.Item2;
                                sCodCuentaTutor = infomaciontutor.Item3;
                                sIdTutor = infomaciontutor.Item4;
                                sTipoDocTutor = infomaciontutor.Item5;
                                sNombreCompletoTutor = infomaciontutor.Item6;
                                // The guardian's account type is passed to Decode with the pairs
                                // A/02, 1/02, C/01, 2/01 and a trailing 02.
                                sCodCuentaTutor = (string)Funcion.Decode(sCodCuentaTutor, "A", "02", "1", "02", "C", "01", "2", "01", "02");
                                #endregion


                                sb.Clear();

                                #region identificacion 1 y 2

                                // cuenta del empleado
                                sctaPago = Funcion.Nvl(x, 3, "0").ToString();
                                // A null account or account type becomes "0" before it is used.
                                sTipoCta = Funcion.Nvl(x, 4, "0").ToString();
                                // The employee's account type goes through the same Decode
                                // arguments as the guardian's.
                                sTipoCta = (string)Funcion.Decode(sTipoCta, "A", "02", "1", "02", "C", "01", "2", "01", "02");

                                // si se paga en el banco que envia
                                if (x.GetValue(2).ToString() == TerceroEnvia && string.IsNullOrEmpty(sNumeroCuentaTutor))
                                {

                                    // consecutivo del pago
                                    sOficina = Funcion.Substr((Funcion.LPad(sctaPago, 10, '0')), 1, 4);

                                    // validad si es de ahorros o corriente
                                    sOficina += "00";
                                    // Same-bank block built from the employee account padded to 10
                                    // with zeros: a Substr of positions 1 to 4, then "00", the
                                    // decoded type, "00" and the Substr with -6. This is used only
                                    // when the employee bank is the sender and there is no
                                    // guardian account.
                                    sOficina += sTipoCta;

                                    // consecutivo de pago ahorros
                                    sOficina += "00";
                                    sOficina += Funcion.Substr((Funcion.LPad(sctaPago, 10, '0')), -6);
                                }
                                else if(sCodBancoTutor == TerceroEnvia && !string.IsNullOrEmpty(sNumeroCuentaTutor))
                                {
                                    // consecutivo del pago
                                    sOficina = Funcion.Substr((Funcion.LPad(sNumeroCuentaTutor, 10, '0')), 1, 4);

                                    // validad si es de ahorros o corriente
                                    sOficina += "00";
                                    // Same layout, built from the guardian's account and type,
                                    // when the guardian's bank is the sender.
                                    sOficina += sCodCuentaTutor;

                                    // consecutivo de pago ahorros
                                    sOficina += "00";
                                    sOficina += Funcion.Substr((Funcion.LPad(sNumeroCuentaTutor, 10, '0')), -6);
                                }

                                else
                                {
                                    // Any other case, including a guardian at another bank, gets
                                    // sixteen zeros.
                                    sOficina = "0000000000000000";
                                }



                                // With no guardian account, the employee's aliased document type
                                // (null becomes "0") and number are written; otherwise the
                                // guardian's raw CODTIPODOCUMENTO and CEDULATUTOR. The widths are
                                // 2 and 15, zero-padded.
                                if (string.IsNullOrEmpty(infomaciontutor.Item1) )
                                {
                                    // identificacion 1
                                    sb.Append(Funcion.LPad(Funcion.Nvl(x, 0, "0").ToString(), 2, '0'));
                                    // identificacion 2
                                    sb.Append(Funcion.LPad(x.GetValue(1).ToString(), 15, '0'));
                                }
                                else
                                {
                                    // identificacion 1
                                    sb.Append(Funcion.LPad(sTipoDocTutor, 2, '0'));
                                    // identificacion 2
                                    sb.Append(Funcion.LPad(sIdTutor, 15, '0'));
                                }




                                #endregion

                                // cuenta unica
                                sb.Append("0");

                                // numero del pago
                                sb.Append("1");

                                // En caso que se pague por consignacion a cuenta de ahorros o a corriente
                                if (string.IsNullOrEmpty(infomaciontutor.Item1))
                                {
                                    // Employee branch: the 4-digit bank code is followed by the
                                    // 16-character block.
                                    sb.Append(Funcion.LPad(x.GetValue(9).ToString(), 4, '0'));
                                    sb.Append(sOficina);
                                    // Decode writes "00" when the employee bank is the sender,
                                    // otherwise the decoded account type.
                                    sb.Append(Funcion.Decode(x.GetValue(2).ToString(),
                                                            TerceroEnvia, "00",
                                                            sTipoCta));
                                    // Decode writes seventeen zeros for the sender bank, otherwise
                                    // the account right-padded with spaces to 17; for the sender
                                    // bank the account lives in sOficina instead.
                                    sb.Append(Funcion.Decode(x.GetValue(2).ToString(),
                                                            TerceroEnvia, "00000000000000000",
                                                            Funcion.RPad(sctaPago, 17, ' ')));
                                }
                                else
                                {
                                    // The guardian's bank code comes from another per-row query;
                                    // with no banco_th match it is empty and pads to "0000".
                                    string sSuperBancariaTutor;
                                    using (IDbConnection cnBanco = this.Motor.CrearConnection())
                                    {
                                        using (IDbCommand cmdBanco = this.Motor.CrearCommand(cnBanco))
                                        {
                                            cnBanco.Open();
                                            cmdBanco.CommandText = "select CODSUPERBANCARIA from banco_th where codbanco = " + Motor.CrearParam(cmdBanco, "CodBanco") + " ";
                                            Motor.ValorParam(cmdBanco, "CodBanco", infomaciontutor.Item2);
                                            sSuperBancariaTutor = Convert.ToString(cmdBanco.ExecuteScalar());
                                        }
                                    }
                                    sb.Append(Funcion.LPad(sSuperBancariaTutor, 4, '0'));
                                    // informacion bancaria del tutor
                                    sb.Append(sOficina);
                                    // The same sender-bank rule is applied to the guardian's bank,
                                    // account type and account.
                                    sb.Append(Funcion.Decode(infomaciontutor.Item2,
                                                           TerceroEnvia, "00",
                                                           sCodCuentaTutor));
                                    sb.Append(Funcion.Decode(infomaciontutor.Item2,
                                                           TerceroEnvia, "00000000000000000",
                                                           Funcion.RPad(sNumeroCuentaTutor, 17, ' ')));
                                }

                                // monto
                                sb.Append(Funcion.LPad((Decimal.Truncate(x.GetDecimal(5))).ToString(), 13, '0'));

                                // sin uso
                                sb.Append("00");
                                // More zero filler, eight and then four characters.
                                sb.Append("00000000");
                                sb.Append("0000");

                                // identificacion del cliente
                                sb.Append(Funcion.RPad(string.IsNullOrEmpty(sNombreCompletoTutor) == false ? sNombreCompletoTutor : (x.GetValue(6).ToString()), 36, ' '));

                                // Then come the address (36), a blank 36-character field, the
                                // email (48) and the sender name (40).
                                sb.Append(Funcion.RPad(x.GetValue(7).ToString(), 36, ' '));
                                sb.Append(Funcion.RPad(" ", 36, ' '));
                                sb.Append(Funcion.RPad(x.GetValue(8).ToString(), 48, ' '));
                                sb.Append(Funcion.RPad(NombreEnvia, 40, ' '));

                                // Replacement runs on the finished line, just before it is
                                // written.
                                if (bCterEspeciales) sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                // The guide node comes from the current main-query row, even when
                                // guardian data filled the line.
                                prcHerramientas.GenerarNodoGuia(x);
                                prcHerramientas.EscribirLinea(sb, true, false, 0);
                            }
                        }
                    }

                    // Runs after the reader is exhausted; the file is closed and stored as TXT
                    // before the request is marked Terminado.
                    prcHerramientas.TerminarGeneracionArchivo();

                    prcHerramientas.InsertarArchivoPlano(this.bArchivoBase, this.CodPeticion, "TXT");

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                // The failure text becomes the request's Error state and is not rethrown.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes the shared connection if it is still open; the per-row connections are
                // disposed by their own using blocks.
                if (this.cnBD != null && this.cnBD.State == ConnectionState.Open)
                    this.cnBD.Close();
            }
        }

        /// <summary>
        /// Stores the values Ejecutar needs, replaces bdPeticion and marks the request as starting.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            this.sParamXML = ParamXML;
            this.CodPeticion = pCodPeticion;
            this.bCterEspeciales = CterEspeciales;
            this.bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(this.Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        #endregion

        #region Metodos Generados

        /// <summary>
        /// Raw parameter XML; ResultadoParametro parses it again on every call, including the
        /// per-row call made for fechacalculo.
        /// </summary>
        String sParamXML = "";

        /// <summary>
        /// Takes the iIndex-th Param under the first PeticionReporte/Params element. TipoDato "F"
        /// is parsed exactly as yyyy/MM/dd; any other type is returned as text. A missing node or
        /// an index out of range throws.
        /// </summary>
        object ResultadoParametro(int iIndex)
        {
            XmlDocument XMLDoc = new XmlDocument();
            XMLDoc.LoadXml(this.sParamXML);
            XmlNode XMLPeticionReporte = XMLDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode XMLParametro = XMLPeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            // A non-numeric Cod throws here even though only Valor is returned.
            Decimal dCodParam = decimal.Parse(XMLParametro.SelectSingleNode("Cod").InnerText);
            string sTipoDatoParam = XMLParametro.SelectSingleNode("TipoDato").InnerText.ToString();
            object valorParam;

            if (sTipoDatoParam == "F")
            {
                valorParam = DateTime.ParseExact(XMLParametro.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            }
            else
            {
                valorParam = XMLParametro.SelectSingleNode("Valor").InnerText.ToString();
            }

            return valorParam;
        }
        #region Traer Banco Tutor


        /// <summary>
        /// Returns account, bank code, account type, document number, document type and name from
        /// the guardian record in force on the date. A record counts if it is open-ended and starts
        /// on or before the date, or if the date falls between its start and end. With several
        /// matches the last row read wins. With none, all six values are empty, which callers
        /// treat as no guardian. Errors reach the caller.
        /// </summary>
        private Tuple<string, string, string,string, string, string> traerTutor(string codEmpleado, DateTime fecha)
        {
            // These empty defaults are what the caller gets when no row matches.
            string numeroCuentaTutor = "";
            string codBancoTutor = "";
            string codCuentaTutor = "";
            string idTutor = "";
            string tipoDocTutorBanco = "";
            string nombreCompletoTutor = "";
            using (IDbConnection cnBD = this.Motor.CrearConnection())
            {
                using (var cmd = this.Motor.CrearCommand(cnBD))
                {
                    try
                    {
                        cnBD.Open();

                        // Both branches receive the date as dd/MM/yyyy text and convert it in SQL:
                        // TO_DATE with 'DD/MM/YYYY' on Oracle, CONVERT style 103 elsewhere. The
                        // string format must stay in step with both.
                        if (Motor.Certificado.TipoBD == EnumTipoBD.Oracle)
                            cmd.CommandText = "SELECT NUMCUENTA,CODBANCO,CODCUENTATIPO,CEDULATUTOR,CODTIPODOCUMENTO, NOMBRE1, NOMBRE2, APELLIDO1, APELLIDO2 FROM INFORMACIONBANCARIATUTOR_TPP WHERE CODEMPLEADO=" + Motor.CrearParam(cmd, "CodEmpleado") + " AND ( ( FECHAFIN is null AND TO_DATE(" + Motor.CrearParam(cmd, "FechaDesde") + ",'DD/MM/YYYY') >= FECHAINICIO) or (TO_DATE(" + Motor.CrearParam(cmd, "FechaEntre") + ",'DD/MM/YYYY') between FECHAINICIO AND FECHAFIN ) ) ";
                        else
                            cmd.CommandText = "SELECT NUMCUENTA,CODBANCO,CODCUENTATIPO,CEDULATUTOR,CODTIPODOCUMENTO, NOMBRE1, NOMBRE2, APELLIDO1, APELLIDO2 FROM INFORMACIONBANCARIATUTOR_TPP WHERE CODEMPLEADO=" + Motor.CrearParam(cmd, "CodEmpleado") + " AND ( ( FECHAFIN is null AND CONVERT(DATE, " + Motor.CrearParam(cmd, "FechaDesde") + ", 103) >= FECHAINICIO ) or (CONVERT(DATE, " + Motor.CrearParam(cmd, "FechaEntre") + ", 103) BETWEEN FECHAINICIO AND FECHAFIN)  ) ";

                        Motor.ValorParam(cmd, "CodEmpleado", codEmpleado);
                        // The same date is bound twice because the open-ended test and the range
                        // test each use their own parameter.
                        Motor.ValorParam(cmd, "FechaDesde", fecha.ToString("dd/MM/yyyy"));
                        Motor.ValorParam(cmd, "FechaEntre", fecha.ToString("dd/MM/yyyy"));

                        IDataReader x = Motor.EjecutarReader(cmd);


                        while (x.Read())
                        {

                            numeroCuentaTutor = x["NUMCUENTA"].ToString();
                            codBancoTutor = x["CODBANCO"].ToString();
                            codCuentaTutor = x["CODCUENTATIPO"].ToString();
                            idTutor = x["CEDULATUTOR"].ToString();
                            tipoDocTutorBanco = x["CODTIPODOCUMENTO"].ToString();
                            // Built as surname, surname, name, name with single spaces; empty
                            // parts still leave their spaces, so any row read yields a non-empty
                            // name.
                            nombreCompletoTutor = x["APELLIDO1"].ToString() + " " + x["APELLIDO2"].ToString() + " " + x["NOMBRE1"].ToString() + " " + x["NOMBRE2"].ToString();

                        }

                        // The connection is also disposed by the enclosing using if an exception
                        // skips this line.
                        cnBD.Close();

                    }
                    catch (Exception)
                    {
                        // Rethrows with the original stack; the caller's catch block then marks
                        // the request as Error.
                        throw;
                    }
                }
            }

            return Tuple.Create(numeroCuentaTutor, codBancoTutor, codCuentaTutor, idTutor, tipoDocTutorBanco, nombreCompletoTutor);
        }
        #endregion

        #endregion
    }
}
