/*
 * Builds a semicolon-separated novelty report file for one report request. It opens one
 * connection, writes a header line with the entity name, the request code and the request date,
 * then writes one detail line per row returned by a date-window query. The start and end dates
 * come from the request's parameter XML, which Inicializar stores, together with the request code
 * and the two flags, for Ejecutar to use. After the detail loop the zero-padded row count is
 * passed to SobreEscribir, and the file is finished and stored only when at least one row was
 * read. The request state is updated through PeticionBD at each stage, including on error.
 */
#region Librerias
using System;
using System.Data;
using System.Text;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
#endregion
namespace EvbeLio.Rpt.PP
{
    #region Reportes a IXDEDOR
    /// <summary>
    /// Clase que proporciona la generación del archivo de novedades 
    /// </summary>
    public class IXDEDORNovedadesArchivoV2 : EVROLIN.HG.BD.BaseBD, EVROLIN.HG.Proceso.IArchivosPLanos
    {

        //de proceso
        private EVROLIN.HG.Proceso.HerramientasReportes prcHerramientas;

        //de Bases de Datos
        private System.Data.IDbConnection cnBD;
        /// <summary>
        /// Tracks the state of the report request; Inicializar replaces this instance and sets the
        /// first "Iniciando..." state.
        /// </summary>
        private PeticionBD bdPeticion;
        UtilHG Funcion;
        UtilRptBD Util;

        //de instancia
        private long CodPeticion;
        /// <summary>
        /// When true, each line passes through ReemplazarCaracteresEspeciales before it is written.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Passed to inicializarGeneracionArchivo and InsertarArchivoPlano to choose which kind of
        /// file is produced.
        /// </summary>
        private bool bArchivoBase; //True = archivo de base, Flase archivo para cargar en base

        // de Parametros
        private string sParamXML = "";

        /// <summary>
        /// Builds the helpers from the engine supplied to the base class; no connection is opened
        /// until Ejecutar runs.
        /// </summary>
        public IXDEDORNovedadesArchivoV2(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// Metodo que permite lanzar la ejecución en un Thread independiente
        /// </summary>
        /// <param name="o"></param>
        public void Ejecutar(object o)
        {
            // Has the single-object signature a thread start delegate needs; the argument is
            // ignored.
            this.Ejecutar();
        }

        /// <summary>
        /// Metodo que realiza toda la lógica de consulta y creación del archivo.
        /// </summary>
        public void Ejecutar()
        {
            // Report code and file code passed to inicializarGeneracionArchivo; both use the same
            // value here.
            string sCodReporte = "IXDEDORNovedades";
            string sCodArchivo = "IXDEDORNovedades";
            System.Text.StringBuilder SBCampos;
            // Counts detail rows. It drives the progress messages, the total written into the
            // header and the choice to store the file.
            decimal iConsecutivo = 0;
            // Field separator placed after every value except the last one on a line.
            string s = ";";
            string StrfechaActo, StrfechaPosesion, StrfechaEfectoFiscal;
            long lLineaEncabezado = 0;

            try
            {
                // The connection is kept in a field so the finally block can close and dispose it
                // whatever path Ejecutar takes.
                cnBD = Motor.CrearConnection();
                cnBD.Open();
                prcHerramientas.inicializarGeneracionArchivo(sCodReporte, sCodArchivo, this.bArchivoBase);

                #region Encabezado
                // This command is created without a connection and gets cnBD assigned before it
                // runs.
                using (System.Data.IDbCommand cmd = Motor.CrearCommand())
                {
                    string sTipoReg = "10103";

                    SBCampos = new StringBuilder();
                    // Reads the entity name of company 1, the request code and the request date as
                    // DDMMYYYY. The rownum filter limits the result to one row, so at most one
                    // header line is written.
                    cmd.CommandText = @"select (select emp.empresa from empresa_tpp emp where emp.codempresa = 1) entidad, 
                        pet.codpeticion, 
                        to_char(pet.fecha,'DDMMYYYY') 
                        from peticion_th pet
                        where pet.codpeticion = " + this.CodPeticion.ToString() + @"and rownum = 1 group by pet.codpeticion, pet.fecha"; //EL by EXISTE POR ERROR ORACLE
                    cmd.Connection = cnBD;
                    using (System.Data.IDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            // Clears the builder so each header line starts empty.
                            SBCampos.Remove(0, SBCampos.Length);
                            SBCampos.Append(dr.GetValue(0) + s); //CODIGO DE ENTIDAD 
                            SBCampos.Append(dr.GetValue(1) + s); //CODIGO PETICION
                            SBCampos.Append(dr.GetValue(2) + s); //FECHA DE CREACION 

                            // Closes the header with a run of pipe characters padded to width 6.
                            SBCampos.Append(Funcion.LPad("|", 6, '|')); //CVE

                            if (bCterEspeciales)
                                SBCampos = prcHerramientas.ReemplazarCaracteresEspeciales(SBCampos);

                            prcHerramientas.GenerarNodoGuia(dr);
                            // The header is written with both flags true and the running header
                            // line value, and the value returned is kept in lLineaEncabezado.
                            lLineaEncabezado = prcHerramientas.EscribirLinea(SBCampos, true, true, lLineaEncabezado);
                        }
                    }
                }
                #endregion

                #region Detalle
                // End date plus one day. Parameter dates are parsed from "yyyy/MM/dd" and so fall
                // at midnight, and this bound lets creation and monitoring timestamps from any
                // time on the end day fall inside the BETWEEN ranges. For example, an end date D
                // becomes D+1 at 00:00.
                DateTime fechaConsultaTemp = DateTime.Parse(ResultadoParametro(1).ToString()).AddDays(1);
                // Setting 5009 is read once, before the loop, with "0" as the default, and is
                // written as the first field of every detail line.
                string sCodMarca = Motor.LeerConfiguracion(5009, "0");
                using (System.Data.IDbCommand cmd = Motor.CrearCommand(cnBD))
                {
                    // Joins each novelty to its latest detail record of type 1 or 2 (FechaIni no
                    // later than FechaFin, and created on or after FechaIni or still open). It
                    // keeps a novelty whose fiscal-effect date is in range, or whose fiscal-effect
                    // date is earlier but which was created in the window, or which was monitored
                    // in the window. For codes 4, 7 and 13 a null day count becomes 0. codalterno
                    // and zona fall back to the parent dependency found through
                    // DEPENDENCIAPADREXTIPO_FREO. Column order matters, because the loop reads
                    // columns by index up to 31.
                    cmd.CommandText = @"Select cep.CodDepartamento CodDepartamentoEmpresa, substr(cep.CodCiudad,-3) CodCiudadEmpresa, e.CodTipoDocumento, e.NumDocumento, e.Apellido1, e.Apellido2, e.Nombre1, e.Nombre2, fn.CodNovedad, fn.ActoAdministrativoFecha, fn.ActoAdministrativoNumero, fn.PosesionFecha, fn.EfectosFiscalesFecha, case when fn.codnovedad in (7,13,4) and FN.NUMERODIAS is null then 0 else (FN.NUMERODIAS) end, fn.Grado, fn.cargo, fn.CodDepartamento CodDepartamentoCC, fn.CodCiudad CodCiudadCC, fn.CodCausaRetiro, fn.TipoNombramientoAnterior, fn.TipoNombramientoNuevo, vd.TipoReg, v.NombramientoNumero, v.NombramientoFecha, v.PosesionFecha PosesionFechaNombramiento, case when dp.codalterno is null then (select codalterno from dependencia_teo where coddependencia = DEPENDENCIAPADREXTIPO_FREO(vd.coddependencia,1) ) else dp.codalterno end  codalterno, (case when eed.zona is null then (select EE1.ZONA  from ESTABLECIMIENTOEDUCATIVO_TEO EE1 where EE1.CODDEPENDENCIA = DEPENDENCIAPADREXTIPO_FREO(vd.coddependencia,1)) else eed.zona end ) zona, " + Motor.Sql.Owner() + @"AliasNumero_FRTH('FNPSMN_NOV',fn.CodNovedad) CodSituacionLaboral , " + Motor.Sql.Owner() + @"AliasNumero_FRTH('FNPSMN_NOV2',v.CODCONTINUIDADMOTIVO) CodSituacionLaboral2 , fn.NOVEDADID, fn.NOVEDADFECHACREACION, fn.NovedadFechaMonitoreo From VinculacionDet_TPP vd LEFT JOIN Dependencia_TEO dp ON dp.CodDependencia = vd.CodDependencia  LEFT JOIN EstablecimientoEducativo_TEO eed ON vd.CodDependencia = eed.CodDependencia, Vinculacion_TPP v, Empleado_TPP e, Empresa_TPP ep, Ciudad_TH cep, IXDEDORNovedades_VRPP fn Where e.CodEmpleado=v.CodEmpleado AND CEP.CODCIUDAD = vd.codciudadubicacionlaboral And v.NumVinculacion=fn.NumVinculacion And vd.NumVinculacion=v.NumVinculacion AND AliasNumero_FRH('IXDEDOR_DESQU', CAST(vd.CodEsquema AS VARCHAR2(3))) = '1' And ep.CodEmpresa=1 AND vd.TipoReg IN (1, 2) AND (fn.Origen NOT IN (6) OR fn.Origen IS NULL) And vd.FechaIni is not null And vd.FechaIni=(
					Select Max(vde.FechaIni) From VinculacionDet_TPP vde
					Where vde.NumVinculacion=vd.NumVinculacion
					" + "AND vde.TipoReg IN (1, 2)" + @"
					And vde.FechaIni is not null
					And vde.FechaIni <= " + Motor.CrearParam(cmd, "FechaFin", DbType.Date, 0) + @"
					And(vde.FechaCreacion >= " + Motor.CrearParam(cmd, "FechaIni", DbType.Date, 0) + @" Or vde.FechaFin is null)
				) AND (
					(fn.EfectosFiscalesFecha BETWEEN {0} And {1}) 
					OR (fn.EfectosFiscalesFecha < {0} AND fn.FechaCreacion BETWEEN {0} And {2}) 
					OR (fn.NovedadFechaMonitoreo BETWEEN {0} And {2})
				) Order by CodNovedad,Apellido1,Apellido2,Nombre1,Nombre2";
                    // Fills the placeholders. {0} and {1} take the names of the FechaIni and
                    // FechaFin parameters already created inside the subquery, and {2} creates
                    // FechaFinCreacion. Those two parameters must therefore be created before this
                    // Format call so that the names refer to them.
                    cmd.CommandText = string.Format(
                        cmd.CommandText,
                        Motor.NombreParam("FechaIni"), Motor.NombreParam("FechaFin"),
                        Motor.CrearParam(cmd, "FechaFinCreacion", DbType.Date, 0)
                    );
                    // Parameter XML index 0 is the start date and index 1 is the end date.
                    Motor.ValorParam(cmd, "FechaIni", ResultadoParametro(0));
                    Motor.ValorParam(cmd, "FechaFin", ResultadoParametro(1));
                    Motor.ValorParam(cmd, "FechaFinCreacion", fechaConsultaTemp);

                    using (System.Data.IDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            // Reports progress every 500 rows, at rows 500, 1000 and so on.
                            iConsecutivo++;
                            if (iConsecutivo == 0 || iConsecutivo % 500 == 0)
                                this.bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + iConsecutivo.ToString());

                            // Each date is written as dd/MM/yyyy, and a null date becomes an empty
                            // field. Columns 9, 11, 12, 30 and 31 go through ToString and
                            // DateTime.Parse, while columns 23 and 24 are read directly with
                            // GetDateTime.
                            if (!dr.IsDBNull(9))
                                StrfechaActo = DateTime.Parse(dr.GetValue(9).ToString()).ToString("dd/MM/yyyy");
                            else
                                StrfechaActo = "";
                            if (!dr.IsDBNull(11))
                                StrfechaPosesion = DateTime.Parse(dr.GetValue(11).ToString()).ToString("dd/MM/yyyy");
                            else
                                StrfechaPosesion = "";
                            if (!dr.IsDBNull(12))
                                StrfechaEfectoFiscal = DateTime.Parse(dr.GetValue(12).ToString()).ToString("dd/MM/yyyy");
                            else
                                StrfechaEfectoFiscal = "";
                            string sFechaNombramiento = String.Empty;
                            if (!dr.IsDBNull(23))
                                sFechaNombramiento = dr.GetDateTime(23).ToString("dd/MM/yyyy");
                            else
                                sFechaNombramiento = String.Empty;
                            
                            string sPosesionFechaNombramiento = String.Empty;
                            if (!dr.IsDBNull(24))
                                sPosesionFechaNombramiento = dr.GetDateTime(24).ToString("dd/MM/yyyy");
                            else
                                sPosesionFechaNombramiento = String.Empty;

                            string sFechaCreacionNovedad;
                            if (!dr.IsDBNull(30))
                                sFechaCreacionNovedad = DateTime.Parse(dr.GetValue(30).ToString()).ToString("dd/MM/yyyy");
                            else
                                sFechaCreacionNovedad = String.Empty;

                            string sFechaMonitoreoNovedad;
                            if (!dr.IsDBNull(31))
                                sFechaMonitoreoNovedad = DateTime.Parse(dr.GetValue(31).ToString()).ToString("dd/MM/yyyy");
                            else
                                sFechaMonitoreoNovedad = String.Empty;

                            // Maps zona to a plant-type code: "U" gives "1", "R" gives "2", and
                            // any other value, including null, gives "3".
                            string sCodTipoPlanta = (dr.GetValue(26).ToString() == "U" ? "1" : (dr.GetValue(26).ToString() == "R" ? "2" : "3"));                            
                            // Left-pads the novelty id with zeros to three characters, so 7
                            // becomes "007".
                            string sIdNovedad = Funcion.LPad(dr.GetValue(29).ToString(), 3, '0');

                            SBCampos = new StringBuilder();

                            // Keeps at most the first five characters of setting 5009. "ABCDEFG"
                            // becomes "ABCDE".
                            SBCampos.Append((sCodMarca.Length > 5 ? sCodMarca.Substring(0, 5) : sCodMarca) + s); //MARCA
                            SBCampos.Append(dr.GetValue(0) + s);														//CODDEPTOENT          
                            SBCampos.Append(dr.GetValue(1) + s);														//CODGUIAENTIDAD
                            // Translates the document type through the FNPSMTIPDOC alias table,
                            // with an empty default.
                            SBCampos.Append(Util.AliasNumero("FNPSMTIPDOC", dr.GetValue(2).ToString(), "") + s);        //TIPODOC
                            SBCampos.Append(dr.GetValue(3) + s);														//NUMDOCUMENTO

                            SBCampos.Append(dr.GetValue(8) + s); //CODNOVEDAD
                            SBCampos.Append(StrfechaActo + s); //FECHA ACTO
                            SBCampos.Append(dr.GetValue(10) + s); //NUMERO DEL ACTO
                            SBCampos.Append(StrfechaPosesion + s); //FECHA DE POSESION
                            SBCampos.Append(StrfechaEfectoFiscal + s); //FECHA DE EFECTOS FISCALES
                            SBCampos.Append(dr.GetValue(13) + s); //DIAS
                            SBCampos.Append(dr.GetValue(14) + s); //GRADO
                            SBCampos.Append(dr.GetValue(15) + s); //CARGO
                            SBCampos.Append(dr.GetValue(16) + s); //COD DEPARTAMENTO CC
                            // Writes only the last three characters of the cost-center city code,
                            // and an empty field when it is null.
                            SBCampos.Append((dr.IsDBNull(17) ? "" : Funcion.Substr(dr.GetValue(17).ToString(), -3)) + s); //COD DANE CC       
                            SBCampos.Append(dr.GetValue(18).ToString() + s); //Causa de Retiro
                            // A database null comes back as DBNull, whose text is empty, so these
                            // fields are written empty.
                            SBCampos.Append((dr.GetValue(19)?.ToString() ?? String.Empty) + s); //Tipo Nombramiento Anterior
                            SBCampos.Append((dr.GetValue(20)?.ToString() ?? String.Empty) + s); //Tipo Nombramiento Nuevo
                            SBCampos.Append((dr.GetValue(22)?.ToString() ?? String.Empty) + s); //Numero de Nombramiento
                            SBCampos.Append(sFechaNombramiento + s);

                            SBCampos.Append(sPosesionFechaNombramiento + s);

                            // Column 25, the codalterno value, is written only when the novelty
                            // code is listed in setting 5027 or the second situation code is 9,
                            // 10, 11, 17 or 19. Otherwise the field is left empty but its
                            // separator is still appended, so the column count stays fixed.
                            if (!dr["CodNovedad"].Equals(DBNull.Value) || !dr["CodSituacionLaboral2"].Equals(DBNull.Value))
                            {

                                if (MostrarCodigoDanePorCodNovedad(dr["CodNovedad"].ToString()) ||
                                    dr["CodSituacionLaboral2"].ToString().Equals("9") ||
                                    dr["CodSituacionLaboral2"].ToString().Equals("10") ||
                                    dr["CodSituacionLaboral2"].ToString().Equals("11") ||
                                    dr["CodSituacionLaboral2"].ToString().Equals("17") ||
                                    dr["CodSituacionLaboral2"].ToString().Equals("19")
                                    )
                                {
                                    SBCampos.Append(dr.GetValue(25).ToString() + s); //Código de Situación Laboral
                                }
                                else
                                {
                                    SBCampos.Append(string.Empty + s); //se inserta nulo
                                }
                            }
                            else
                            {
                                SBCampos.Append(string.Empty + s); //se inserta nulo
                            }

                            SBCampos.Append(sCodTipoPlanta + s); //Código del Tipo de Planta
                            SBCampos.Append(sIdNovedad + s); //Identificador de la Novedad
                            SBCampos.Append(sFechaCreacionNovedad + s);
                            // Last field of the line, with no trailing separator.
                            SBCampos.Append(sFechaMonitoreoNovedad);

                            if (bCterEspeciales)
                                SBCampos = prcHerramientas.ReemplazarCaracteresEspeciales(SBCampos);

                            // Called with the current row before each line is written, as for the
                            // header.
                            prcHerramientas.GenerarNodoGuia(dr);
                            prcHerramientas.EscribirLinea(SBCampos, true, false, 0);
                        }
                    }
                }
                //SOBREESCRIBE ENCABEZADO //Colocando total reportado de registros
                prcHerramientas.SobreEscribir(1, Funcion.LPad(iConsecutivo.ToString(), 6, '0'));

                #endregion

                // With zero rows the file is neither finished nor stored, but the request is still
                // marked Terminado below.
                if (iConsecutivo > 0)
                {
                    this.bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");

                    this.prcHerramientas.TerminarGeneracionArchivo();

                    this.bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    this.prcHerramientas.InsertarArchivoPlano(this.bArchivoBase, this.CodPeticion, "TXT", null);

                }

                this.bdPeticion.CambiarEstado(Convert.ToInt64(this.CodPeticion), enumPeticionEstado.Terminado, "Archivo Terminado");
            }
            catch (Exception e)
            {
                // Any failure ends generation. The request is set to Error with the full exception
                // text, and the exception is not rethrown.
                EVROLIN.HG.Comun.UtilHG.EventoCatch(e);
                this.bdPeticion.CambiarEstado(Convert.ToInt64(this.CodPeticion), enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                // Runs on success and on error, closing the connection only if it is still open
                // and then disposing it.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
                if (cnBD != null) cnBD.Dispose();
            }

        }

        /// <summary>
        /// Writes the message as one plain detail line through the same writer.
        /// </summary>
        public void ErrorControlado(string Mensaje)
        {
            System.Text.StringBuilder SBCampos = new StringBuilder(Mensaje);
            prcHerramientas.EscribirLinea(SBCampos, true, false, 0);
            return;
        }

        /// <summary>
        /// Ejecutar reads every value stored here. If it runs without this call, LoadXml on the
        /// empty parameter string throws, and the request ends in the Error state.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // Replaces the PeticionBD created in the constructor and records the first state of
            // the request.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Metodo que lee la configuración de los códigos de novedad para los que se muestra el Código Dane en el archivo de Novedades de IXDEDOR
        /// </summary>
        /// <param name="codNovedad"></param>
        /// <returns></returns>
        private bool MostrarCodigoDanePorCodNovedad(string codNovedad)
        {
            // Setting 5027 is read on every call, which means once per detail row, with "0" as the
            // default.
            string listaCodActosParaAplicarCodDane = Motor.LeerConfiguracion(5027, "0");
            string[] listaActos = listaCodActosParaAplicarCodDane.Split(',');

            for (int i = 0; i < listaActos.Length; i++)
            {
                // Exact string match with no trimming. With "4,7" the code "7" matches, but with
                // "4, 7" the entry is " 7" and does not match.
                if (codNovedad.Equals(listaActos[i]))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Reparses the whole parameter XML on each call and returns the Param at position iIndex
        /// under the first PeticionReporte/Params. A missing node or index throws, and the
        /// exception is caught in Ejecutar.
        /// </summary>
        private Object ResultadoParametro(int iIndex)
        {
            decimal pTipo;
            Object pValor;

            XmlDocument XmlDoc = new XmlDocument();
            XmlDoc.LoadXml(sParamXML);
            XmlNode XmlPeticionReporte = XmlDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode XmlParam = XmlPeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            pTipo = decimal.Parse(XmlParam.SelectSingleNode("Cod").InnerText);
            string TipoDato = XmlParam.SelectSingleNode("TipoDato").InnerText.ToString();

            // Type "F" values must be exactly "yyyy/MM/dd" and are returned as a DateTime at
            // midnight. Any other type is returned as its raw text.
            if (TipoDato == "F")
                pValor = DateTime.ParseExact(XmlParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                pValor = XmlParam.SelectSingleNode("Valor").InnerText.ToString();
            return pValor;
        }
    }
    #endregion

}
