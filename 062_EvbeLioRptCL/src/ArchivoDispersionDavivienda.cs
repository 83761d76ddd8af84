/*
 * Builds a fixed-width payroll dispersal file with one record per account group, from a single
 * parameterised query whose filter values come from the request's parameter XML. Inicializar must
 * run first: it stores the XML, the request code and the two flags, and marks the request as
 * starting. Ejecutar then opens a connection and prepares the output through HerramientasReportes.
 * It writes a header with Titulo, then one line per query row, and reports progress, completion or
 * the exception text through PeticionBD. ResultadoParametro re-reads the XML on each call and
 * returns the Param at a given position, so the query's inputs depend on the order of parameters,
 * not on their names.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Xml;

namespace EvbeLio.Rpt.CL
{
    using HG = EVROLIN.HG;
    /// <summary>
    /// Implements IArchivosPLanos so it can be driven by the same Inicializar then Ejecutar
    /// sequence as ArchivoGeneralLibranzas; database access goes through the Motor inherited from
    /// BaseBD.
    /// </summary>
    public class ArchivoDispersionDavivienda : EVROLIN.HG.BD.BaseBD, EVROLIN.HG.Proceso.IArchivosPLanos
    {
        /// <summary>
        /// Builds the report helper, the request-status helper and the formatting utility on the
        /// given Motor; no parameter is read until Inicializar supplies the XML.
        /// </summary>
        public ArchivoDispersionDavivienda(EVROLIN.HG.BD.Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new EVROLIN.HG.Proceso.HerramientasReportes(this.Motor);
            this.bdPeticion = new HG.BD.PeticionBD(Motor);
            this.Funcion = new HG.Comun.UtilHG();
        }

        #region "Propieades y Membresias"

        /// <summary>
        /// Handles the output file: starting it, writing lines, guide nodes, special-character
        /// replacement, finishing it and storing it as a flat file.
        /// </summary>
        private EVROLIN.HG.Proceso.HerramientasReportes prcHerramientas;

        IDbConnection cnBD;
        EVROLIN.HG.BD.PeticionBD bdPeticion;
        /// <summary>
        /// Raw parameter XML set by Inicializar; while it is still empty, LoadXml in
        /// ResultadoParametro throws.
        /// </summary>
        private string sParamXML = "";
       

        public string sSeparador = ";";
        HG.Comun.UtilHG Funcion;

        /// <summary>
        /// Shared buffer for the header and for every detail line; the row loop clears it before
        /// building each record.
        /// </summary>
        StringBuilder sLinea = new StringBuilder();

        /// <summary>
        /// Rows written so far; it is a field and is not reset inside Ejecutar, so it keeps
        /// counting if the same instance runs again. It also decides whether the file is finished
        /// and stored.
        /// </summary>
        decimal dFila = 0;
        /// <summary>
        /// Holds the value returned by EscribirLinea for the header line, which is also the value
        /// passed into that call.
        /// </summary>
        public long Posicion = 0;
        /// <summary>
        /// Request whose status is updated at every stage; set in Inicializar.
        /// </summary>
        long CodPeticion;
        /// <summary>
        /// When true, every line passes through ReemplazarCaracteresEspeciales before it is
        /// written.
        /// </summary>
        bool bCterEspeciales;
        bool bArchivoBase;

        IDbCommand dcEncabezado;
        IDataReader drEncabezado;
        IDbCommand dcDetalle;
        IDataReader drDetalle;

        #endregion


        #region "Metodos"

        /// <summary>
        /// Punto de entrada hilos
        /// </summary>
        /// <param name="o"></param>
        public void Ejecutar(object o)
        {
            // Thread entry point; the state object is ignored, so Inicializar must already have
            // run on this instance.
            this.Ejecutar();
        }

        /// <summary>
        /// Método que genera el archivo
        /// </summary>
        public void Ejecutar()
        {
            /// inicializo la generación del archivo
            string sSolucion = "ArchivoDispersionDavivienda";
            string sNombreGuia = "ArchivoDispersionDavivienda";
            /// BD

            this.cnBD = this.Motor.CrearConnection();
            cnBD.Open();
            this.prcHerramientas.inicializarGeneracionArchivo(sSolucion, sNombreGuia, this.bArchivoBase);
            // The request moves to the in-process state before the query runs; a later failure
            // overwrites it with the Error state.
            this.bdPeticion.CambiarEstado(this.CodPeticion, HG.BD.enumPeticionEstado.Proceso, "En Proceso");

            using (this.cnBD = this.Motor.CrearConnection())
            {
                try
                {
                    cnBD.Open();

                    /// inicializo la generación del archivo
                    this.prcHerramientas.inicializarGeneracionArchivo(sSolucion, sNombreGuia, this.bArchivoBase);

                    using (this.dcDetalle = this.Motor.CrearCommand())
                    {
                        // Groups the payroll base rows of one payroll by account and account type
                        // and sums income minus expense per group, cast to an integer payment
                        // value. The left-joined subquery counts the matching base rows of that
                        // payroll and supplies the count as totaltraslados on every row. Each
                        // parameter is created once with CrearParam and later mentions reuse its
                        // name through NombreParam. The third-party range filters only the outer
                        // query, and rows come in ascending order of the summed amount.
                        dcDetalle.CommandText =@"Select 
                      (select NITEMPRESA from EMPRESA_TPP) Nitempresa,
                        lb.numcuenta as NumeroCuenta, 
                       dbo.ALIASNUMERO_FRTH('DAVITIPOCUENTA',lb.tipocuenta) AS cuentatipo, 
						CAST(sum(sumaingresos - sumaegresos) AS INT) AS ValorPago,
                       r.totaltraslados,
                       dbo.ALIASNUMERO_FRTH('DAVITIPODOC',e.CODTIPODOCUMENTO) AS tipodocumento
                       from empleado_tpp e 
                       inner join liquidacionbase_tcl lb on lb.codnomina =" + this.Motor.CrearParam(dcDetalle, "Liquidacion") + @"
						inner join LIQUIDACION_TCL l on lb.CODNOMINA=l.CODNOMINA and lb.NUMVINCULACION=l.NUMVINCULACION                        
                        inner join BANCO_TH B ON B.CODBANCO = LB.CODBANCO 
                       inner join vinculacion_tpp v on v.numvinculacion = lb.numvinculacion 
                       inner join vinculaciondet_tpp vd on vd.numvinculacion = lb.numvinculacion and vd.vinculaciondet = lb.vinculaciondet 
                       inner join sumaingresosegresos_vicl s on s.numvinculacion = lb.numvinculacion and s.codnomina = lb.codnomina 
                       inner join bancogrupodet_tcl bg on bg.codbanco = lb.codbanco and bg.codbancogrupo =" + this.Motor.CrearParam(dcDetalle, "BancoGrupo") + @"
                       inner join tipodocumento_tpp do on do.codtipodocumento = e.codtipodocumento 
                       inner join banco_th ban on ban.codbanco = lb.codbanco 
                       inner join cuentatipo_tpp cu on cu.codcuentatipo = lb.tipocuenta 
                        left join 
                       (
                       select count(lb.NUMVINCULACION) totaltraslados ,lb.codnomina
from empleado_tpp e 
                       inner join liquidacionbase_tcl lb on lb.codnomina =" +this.Motor.NombreParam("Liquidacion") + @" 
                       inner join BANCO_TH B ON B.CODBANCO = LB.CODBANCO 
                       inner join vinculacion_tpp v on v.numvinculacion = lb.numvinculacion 
                       inner join vinculaciondet_tpp vd on vd.numvinculacion = lb.numvinculacion and vd.vinculaciondet = lb.vinculaciondet 
                       inner join sumaingresosegresos_vicl s on s.numvinculacion = lb.numvinculacion and s.codnomina = lb.codnomina 
                       inner join bancogrupodet_tcl bg on bg.codbanco = lb.codbanco and bg.codbancogrupo =" + this.Motor.NombreParam("BancoGrupo")+ @"
                       inner join tipodocumento_tpp do on do.codtipodocumento = e.codtipodocumento inner join banco_th ban on ban.codbanco = lb.codbanco 
                       inner join cuentatipo_tpp cu on cu.codcuentatipo = lb.tipocuenta 
                       where e.codempleado = v.codempleado 
                       And vd.CodCentroCosto like CONCAT(" + this.Motor.CrearParam(dcDetalle, "CentroCosto") + @",'%') 
                    and exists( select 'x' 
					                from esquemagrupodet_tcl e,grupoprocedenciadet_tcl p 
					                where e.codesquema=vd.codesquema 
					                and e.codesquemagrupo=" + this.Motor.CrearParam(dcDetalle,"Esquemas") + @" 
					                and p.codprocedencia=s.codprocedencia 
					                and p.codgrupoprocedencia=" + this.Motor.CrearParam(dcDetalle, "Procedencias") + @" )
                       group by 
lb.codnomina

                       ) r on lb.CODNOMINA=r.codnomina
                       where e.codempleado = v.codempleado 
                       And vd.CodCentroCosto like CONCAT(" + this.Motor.NombreParam("CentroCosto") + @",'%')
AND l.codtercero BETWEEN  " + this.Motor.CrearParam(dcDetalle, "TerceroIni") + @" AND " + this.Motor.CrearParam(dcDetalle,"TerceroFin") + 
                       @" and exists( select 'x' 
					               from esquemagrupodet_tcl e,grupoprocedenciadet_tcl p 
					               where e.codesquema=vd.codesquema 
					               and e.codesquemagrupo=" + this.Motor.NombreParam("Esquemas")+@" 
					               and p.codprocedencia=s.codprocedencia 
					               and p.codgrupoprocedencia=" + this.Motor.NombreParam("Procedencias")+@" )
                   group by r.totaltraslados, lb.numcuenta, do.tipodocumento, e.codtipodocumento, ban.banco, cu.cuentatipo,  
                    TIPOCUENTA order by sum(sumaingresos-sumaegresos)";

                        // Values are bound by position in the parameter XML: 0 payroll, 1 scheme
                        // group, 2 origin group, 3 bank group, 5 cost-centre prefix, 6 and 7 the
                        // third-party range; position 4 is the process date and 8 the service
                        // type, both used while writing lines.
                        this.Motor.ValorParam(dcDetalle, "Liquidacion", ResultadoParametro(0));
                        this.Motor.ValorParam(dcDetalle, "Esquemas", ResultadoParametro(1));
                        this.Motor.ValorParam(dcDetalle, "Procedencias", ResultadoParametro(2));
                        this.Motor.ValorParam(dcDetalle, "BancoGrupo", ResultadoParametro(3));
                        
                        this.Motor.ValorParam(dcDetalle, "CentroCosto", ResultadoParametro(5));
                        this.Motor.ValorParam(dcDetalle, "TerceroIni", ResultadoParametro(6));
                        this.Motor.ValorParam(dcDetalle, "TerceroFin", ResultadoParametro(7));
                        

                        dcDetalle.Connection = cnBD;
                        // IDbCommand timeouts are in seconds, so the query may run for up to 1000
                        // seconds.
                        dcDetalle.CommandTimeout = 1000;
                        using (this.drDetalle = dcDetalle.ExecuteReader())
                        {
                            // The header is written once, after the query has executed and before
                            // any detail row.
                            this.Titulo();

                            while (drDetalle.Read())
                            {
                                string Tipo;
                                // Position 8 equal to "1" selects NOMI and any other value selects
                                // PROV; the result is the same for every row.
                                if (ResultadoParametro(8).ToString()=="1")
                                    Tipo="NOMI";
                                
                                else
                                    Tipo="PROV";
                                dFila++;
                                // Status is refreshed on rows 1, 500, 1000 and so on, which limits
                                // writes to the request record.
                                if (dFila == 1 || dFila % 500 == 0)
                                    this.bdPeticion.CambiarEstado(CodPeticion, HG.BD.enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + dFila.ToString());

                                // Each record starts from an empty buffer so that only this row's
                                // fields are written.
                                sLinea.Clear();
                                //1
                                sLinea.Append("RC");
                                
                                // Fields are appended in a fixed order, with fixed widths given to
                                // LPad; if each LPad call returns exactly its width, the record
                                // has 2+16+4+4+16+2+6+18+6+8+6+4+4+8+6+2+2+12+4+40 = 170
                                // characters.
                                sLinea.Append(this.Funcion.LPad(drDetalle["Nitempresa"].ToString(), 16, '0'));
                                // The service code is written twice, once for the service position
                                // and once for the subservice position listed in Titulo.
                                sLinea.Append(Tipo);
                                sLinea.Append(Tipo);
                                
                                sLinea.Append(this.Funcion.LPad(drDetalle["NumeroCuenta"].ToString(), 16, '0'));

                                

                                sLinea.Append(this.Funcion.LPad(drDetalle["CUENTATIPO"].ToString(), 2, '0'));

                                // A constant six-character value in the position that Titulo
                                // labels as bank code.
                                sLinea.Append("000051");

                                
                                sLinea.Append(this.Funcion.LPad(drDetalle["VALORPAGO"].ToString(), 18, '0'));
                                // The row count from the subquery fills the total-transfers
                                // position.
                                sLinea.Append(this.Funcion.LPad(drDetalle["totaltraslados"].ToString(),6, '0'));


                                // Parameter 4 is turned into text and parsed again with
                                // DateTime.Parse, so the round trip relies on the current culture.
                                // Its date and time parts fill the 8-character yyyyMMdd and
                                // 6-character HHmmss positions, and a date-only parameter read as
                                // yyyy/MM/dd gives 000000 for the time.
                                sLinea.Append(DateTime.Parse(this.ResultadoParametro(4).ToString()).ToString("yyyyMMdd"));
                                sLinea.Append(DateTime.Parse(this.ResultadoParametro(4).ToString()).ToString("HHmmss"));
                                sLinea.Append(this.Funcion.LPad("0",4, '0'));
                                sLinea.Append("9999");
                                sLinea.Append(this.Funcion.LPad("0",8, '0'));
                                sLinea.Append(this.Funcion.LPad("0",6, '0'));
                                sLinea.Append(this.Funcion.LPad("0",2, '0'));
                                // Document-type alias from the query, placed between the
                                // zero-filled positions.
                                sLinea.Append(this.Funcion.LPad(drDetalle["TIPODOCUMENTO"].ToString(), 2, '0'));
                                sLinea.Append(this.Funcion.LPad("0",12, '0'));
                                sLinea.Append(this.Funcion.LPad("0",4, '0'));
                                sLinea.Append(this.Funcion.LPad("0",40, '0'));




                                if (this.bCterEspeciales)
                                    sLinea = this.prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);

                                // The guide node is generated from the current reader row before
                                // the line itself is written.
                                this.prcHerramientas.GenerarNodoGuia(drDetalle);
                                this.prcHerramientas.EscribirLinea(sLinea, true, false, 0);
                            }
                        }
                    }


                    // The file is finished and stored only when at least one row was written; with
                    // no rows, the request is still marked as finished.
                    if (dFila > 0)
                    {
                        prcHerramientas.TerminarGeneracionArchivo();
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, this.CodPeticion, "TXT", null);
                    }

                    this.bdPeticion.CambiarEstado(CodPeticion, HG.BD.enumPeticionEstado.Terminado, "Archivo Terminado");
                }
                catch (Exception ex)
                {
                    // Any failure while querying or writing is logged and stored as the request
                    // status with the full exception text; it is not rethrown.
                    HG.Comun.UtilHG.EventoCatch(ex);
                    this.bdPeticion.CambiarEstado(CodPeticion, HG.BD.enumPeticionEstado.Error, ex.ToString());
                }
                finally
                {
                    // Closes the query connection if it is still open; the using block then
                    // disposes it.
                    if (cnBD.State == System.Data.ConnectionState.Open)
                        cnBD.Close();
                }
            }
        }

        /// <summary>
        /// Writes the header line from the shared buffer: it appends the twenty field labels one
        /// after another with no separator, applies the optional character replacement, and keeps
        /// the value returned by EscribirLinea in Posicion. The buffer is not cleared first, so it
        /// contains only the labels when Titulo runs before any detail line.
        /// </summary>
        public void Titulo()
        {
            sLinea.Append("Identificador del registro de contro");
            sLinea.Append("Nit de la empresa");
            sLinea.Append("Código del servicio");
            sLinea.Append("Código del subservicio");
            sLinea.Append("Cuenta de la empresa");
            sLinea.Append("Tipo de cuenta");
            sLinea.Append("Código del banco");
            sLinea.Append("Valor total de los traslados");
            sLinea.Append("Número total de los traslados");
            sLinea.Append("Fecha proceso");
            sLinea.Append("Hora de proceso");
            sLinea.Append("Código del operador");
            sLinea.Append("Código no procesado");
            sLinea.Append("Fecha Generación");
            sLinea.Append("Hora Generación ");
            sLinea.Append("Indicador de inscripción");
            sLinea.Append("Tipo de identificación");
            sLinea.Append("Número del Cliente");
            sLinea.Append("Oficina de Recaudo");
            sLinea.Append("Campo futuro");
            

            if (this.bCterEspeciales)
                sLinea = this.prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);

            this.Posicion = this.prcHerramientas.EscribirLinea(sLinea, true, false, this.Posicion);
        }

        /// <summary>
        /// Must run before Ejecutar: stores the parameter XML, the request code and the two flags,
        /// replaces the PeticionBD created in the constructor and marks the request as starting.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            this.sParamXML = ParamXML;
            CodPeticion = pCodPeticion;

            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            this.bdPeticion = new HG.BD.PeticionBD(this.Motor);
            this.bdPeticion.CambiarEstado(this.CodPeticion, HG.BD.enumPeticionEstado.Proceso, "Iniciando...");
        }
        /// <summary>
        /// Parses the XML on every call and takes the first PeticionReporte element, its Params
        /// child and the Param at iIndex; an index past the last Param yields null, so the next
        /// access throws. Cod must parse as a decimal or the call throws. TipoDato F returns a
        /// DateTime read exactly as yyyy/MM/dd, and any other type returns the Valor text as a
        /// string.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCod;
            object oVal;

            string sTipoDato;

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(this.sParamXML);

            //consultar el nodo PeticionReporte
            XmlNode nodoPeticionReporte = doc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode nodoParam = nodoPeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            iCod = decimal.Parse(nodoParam.SelectSingleNode("Cod").InnerText);

            sTipoDato = nodoParam.SelectSingleNode("TipoDato").InnerText.ToString();

            if (sTipoDato == "F")
                oVal = DateTime.ParseExact(nodoParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oVal = nodoParam.SelectSingleNode("Valor").InnerText.ToString();

            return oVal;
        }
        #endregion
    }
}
