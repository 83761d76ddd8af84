/*
 * Builds a fixed-width bank dispersion text file in two record types from database queries and
 * records the outcome on a report request. Inicializar must run first: it stores the parameter
 * XML, the request code and two flags, and marks the request as in process. Ejecutar then opens
 * one connection and writes type 1 header lines from the company's bank account. It then writes
 * type 2 detail lines with each employee's net amount, passing every line through
 * HerramientasReportes. Query values come from ResultadoParametro, which reads the n-th Param of
 * the stored XML, and the request ends as Terminado or Error.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.Modelo;
using EvbeLio.HG.Modelo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml;

namespace EvbeLio.Rpt.CL
{
   /// <summary>
   /// Each instance holds the state for one request, set by Inicializar and consumed by Ejecutar.
   /// </summary>
   public class BancoDorlenexArchivoMeta : BaseBD, IArchivosPLanos
   {
      /// <summary>
      /// Shared writer for the generated file; every line of both record types goes through it.
      /// </summary>
      private HerramientasReportes prcHerramientas;
      /// <summary>
      /// Set inside Ejecutar so the finally block can still reach the connection after an
      /// exception.
      /// </summary>
      private IDbConnection cnBD;
      private ReporteBD bdReporte;
      private PeticionBD bdPeticion;
      /// <summary>
      /// Request whose state is updated at start, on success and on error, and under which the file
      /// is stored.
      /// </summary>
      private long CodPeticion;
      /// <summary>
      /// Parameter XML kept as text; ResultadoParametro parses it again on every call.
      /// </summary>
      private string sParamXML = "";
      /// <summary>
      /// When true, each built line is passed to ReemplazarCaracteresEspeciales before being
      /// written.
      /// </summary>
      private bool bCterEspeciales;
      private bool bArchivoBase;

      public BancoDorlenexArchivoMeta(Motor MotorBD)
         : base(MotorBD)
      {
         prcHerramientas = new HerramientasReportes(this.Motor);
         bdPeticion = new PeticionBD(Motor);
      }

      /// <summary>
      /// Delegates to the parameterless Ejecutar without using the argument, so the work can be
      /// started where a one-object callback is expected.
      /// </summary>
      public void Ejecutar(object o)
      {
         Ejecutar();
      }

      public void Ejecutar()
      {
         string sOficina = "BancoDorlenexArchivoMeta";
         string sCodReporte = "BancoDorlenexArchivoMeta";
         StringBuilder sbLinea = new StringBuilder();

         try
         {
            // The same connection is kept in the local variable for the using block and in cnBD
            // for the finally block.
            using (IDbConnection cn = this.cnBD = Motor.CrearConnection())
            {
               cnBD.Open();
               // Must run before any EscribirLinea call; TerminarGeneracionArchivo closes the
               // generation after both record types are written.
               prcHerramientas.inicializarGeneracionArchivo(sOficina, sCodReporte, bArchivoBase);

               using (IDbCommand cmdRegistro1 = Motor.CrearCommand())
               {
                  // Header record: fixed literals and fillers plus account data; DECODE turns
                  // account type 'C' into 1, 'A' into 2 and anything else into 1, and
                  // CodigoOficina is the first three characters of the account, zero-padded.
                  cmdRegistro1.CommandText = " Select 1 as TipoRegistro, " +
                                             "    TO_CHAR(" + Motor.CrearParam(cmdRegistro1, "FechaCreacion", DbType.Date) + ",'YYYYMMDD') as FechaCreacion, " +
                                             "    LPAD('0',24,'0') as Filler1, " +
                                             "    DECODE(BEm.Tipocuenta,'C',1,'A',2,1) as TipoCuenta, " +
                                             "    LPAD('0',6,'0') as Filler2, " +
                                             "    lpad(BEm.Cuenta,11,'0') as NumeroCuenta, " +
                                             "    LPAD(Emp.Empresa,40) as Empresa, " +
                                             "    LPAD(trim(Emp.NitEmpresa)||Emp.DigitoVerificacion,11,'0') as Nit, " +
                                             "    '001' as Tipo, " +
                                             "    '0001' as Ciudad, " +
                                             "    TO_CHAR(" + Motor.CrearParam(cmdRegistro1, "FechaDispersion", DbType.Date) + ",'YYYYMMDD') as FechaDispersion, " +
                                             "    lpad(SUBSTR(BEm.Cuenta,1,3),3,'0') as CodigoOficina, " +
                                             "    'N' as DocumentoEmpresa, " +
                                             "    LPAD(' ',129) as Filler3 " +
                                             "  From " +
                                             "     Empresa_TPP Emp, BancosEmpresa_TCL BEm " +
                                             "  Where " +
                                             "     Emp.CodEmpresa = BEm.CodEmpresa " +
                                             "     And BEm.CodBanco =" + Motor.CrearParam(cmdRegistro1, "Banco") +
                                             "     And BEm.Cuenta =" + Motor.CrearParam(cmdRegistro1, "Cuenta");
                  // Parameter positions in the XML are fixed: 2 is the bank, 3 the account, 6 and
                  // 7 the creation and dispersion dates.
                  Motor.ValorParam(cmdRegistro1, "Banco", ResultadoParametro(2));
                  Motor.ValorParam(cmdRegistro1, "Cuenta", ResultadoParametro(3));
                  Motor.ValorParam(cmdRegistro1, "FechaCreacion", ResultadoParametro(6));
                  Motor.ValorParam(cmdRegistro1, "FechaDispersion", ResultadoParametro(7));
                  cmdRegistro1.Connection = cnBD;
                  using (IDataReader rdEncabezado = cmdRegistro1.ExecuteReader())
                  {
                     // Writes one header line per row returned for the bank and account pair; if
                     // no row matches, the file has no header.
                     while (rdEncabezado.Read())
                     {
                        sbLinea.Remove(0, sbLinea.Length); //cada vez se limpia el chorizo
                        // Columns are appended with no separators, so this order and the LPAD/RPAD
                        // widths in the SQL define the line layout.
                        sbLinea.Append(rdEncabezado["TipoRegistro"]);
                        sbLinea.Append(rdEncabezado["FechaCreacion"]);
                        sbLinea.Append(rdEncabezado["Filler1"]);
                        sbLinea.Append(rdEncabezado["TipoCuenta"]);
                        sbLinea.Append(rdEncabezado["Filler2"]);
                        sbLinea.Append(rdEncabezado["NumeroCuenta"]);
                        sbLinea.Append(rdEncabezado["Empresa"]);
                        sbLinea.Append(rdEncabezado["Nit"]);
                        sbLinea.Append(rdEncabezado["Tipo"]);
                        sbLinea.Append(rdEncabezado["Ciudad"]);
                        sbLinea.Append(rdEncabezado["FechaDispersion"]);
                        sbLinea.Append(rdEncabezado["CodigoOficina"]);
                        sbLinea.Append(rdEncabezado["DocumentoEmpresa"]);
                        sbLinea.Append(rdEncabezado["Filler3"]);

                        // The method returns the builder to use, so sbLinea is reassigned; the
                        // next row clears whatever builder it now holds.
                        if (bCterEspeciales)
                           sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                        // Each written line is paired with the reader's current row through
                        // GenerarNodoGuia before it is written.
                        prcHerramientas.GenerarNodoGuia(rdEncabezado);
                        prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                     }
                  }
               }

               using (IDbCommand cmdRegistro2 = Motor.CrearCommand())
               {
                  // Detail record, grouped per employee document, name, account and bank code, so
                  // an employee with several matching rows gets one line with the summed amount.
                  cmdRegistro2.CommandText = " Select 2 as TipoRegistro, " +
                                             "    AliasNumero_FRTH('BANBOGTIPODOC',Emp.CodTipoDocumento) as TipoDocumento, " +
                                             "    LPAD(TRIM(Emp.NUMDOCUMENTO),11,'0') as NumDocumento, " +
                                             "    RPAD(TRIM(Emp.Apellido1) ||' ' " +
                                             "        ||TRIM(Emp.Apellido2) ||' ' " +
                                             "        ||TRIM(Nombre1)||' '||TRIM(Emp.Nombre2)" +
                                             "    ,40) as Empleado, " +
                                             "    '0' as Filler1, " +
                                             "    DECODE(LBa.Tipocuenta,'C',1,1,2,'A',2,2,1,0) as TipoCuenta, " +
                                             "    RPAD(LBa.NumCuenta,17) as NumeroCuenta, " +
                                             "    LPAD(TRUNC(Sum(SIE.SumaIngresos-SIE.SumaEgresos)*100),18,'0') as Valor, " +
                                             "    'A' as Filler2, " +
                                             "    '000' as Filler3, " +
                                             "    LPAD(NVL(decode(trim(Ban.CODSUPERBANCARIA),30,32,42,19,43,40,39,51,49,52,trim(Ban.CODSUPERBANCARIA)),'0'),3,'0') as CodSuperBancaria, " +
                                             "    '0001' as Ciudad, " +
                                             "    LPAD(' ',80) as Adenda, " +
                                             "    LPAD(' ',10,' ') as NumFactura, " +
                                             "    'N' as Fax, " +
                                             "    LPAD(' ',48) as Libranza, " +
                                             "    'N' as ArcAdicional, " +
                                             "    LPAD(' ',8) as Filler4 " +
                                             "From " +
                                             "	Empleado_TPP Emp, " +
                                             "  LiquidacionBase_TCL LBa,  " +
                                             "  Banco_TH Ban, " +
                                             "  SumaIngresosEgresos_VICL SIE , " +
                                             "  EsquemaGrupoDet_TCL EGD , " +
                                             "  GrupoProcedenciaDet_TCL GPD, " +
                                             "  BANCOGRUPODET_TCL BGD " +
                                             "WHERE BGD.CodBanco  = Ban.CodBanco " +
                                             "AND LBa.CodNomina = SIE.CodNomina " +
                                             "And LBa.NumVinculacion = SIE.NumVinculacion " +
                                             "And Emp.CodEmpleado = SIE.CodEmpleado " +
                                             "And Ban.CodBanco = LBa.CodBanco " +
                                             "And EGD.CodEsquema = SIE.CodEsquema " +
                                             "And GPD.CodProcedencia = SIE.CodProcedencia " +
                                             "And EGD.CodEsquemaGrupo =" + Motor.CrearParam(cmdRegistro2, "Esquemas") +
                                             " And GPD.CodGrupoProcedencia =" + Motor.CrearParam(cmdRegistro2, "Procedencias") +
                                             " And SIE.CodNomina =" + Motor.CrearParam(cmdRegistro2, "Liquidacion") +
                                             " AND	BGD.CodBancoGrupo =" + Motor.CrearParam(cmdRegistro2, "GrupoBanco") +
                                             " Group by Emp.CodTipoDocumento, Emp.NUMDOCUMENTO, " +
                                             "TRIM(Emp.Apellido1) ||' ' " +
                                             "    ||TRIM(Emp.Apellido2) ||' ' " +
                                             "    ||TRIM(Nombre1)||' '||TRIM(Emp.Nombre2), " +
                                             "LBa.Tipocuenta, LBa.NumCuenta, Ban.CODSUPERBANCARIA";

                  // Detail parameters use positions 4 and 5 for the scheme and origin groups, 0
                  // for the payroll code and 1 for the bank group.
                  Motor.ValorParam(cmdRegistro2, "Esquemas", ResultadoParametro(4));
                  Motor.ValorParam(cmdRegistro2, "Procedencias", ResultadoParametro(5));
                  Motor.ValorParam(cmdRegistro2, "Liquidacion", ResultadoParametro(0));
                  Motor.ValorParam(cmdRegistro2, "GrupoBanco", ResultadoParametro(1));
                  cmdRegistro2.Connection = cnBD;
                  using (IDataReader rdAtrasosTemp = cmdRegistro2.ExecuteReader())
                  {
                     while (rdAtrasosTemp.Read())
                     {
                        sbLinea.Remove(0, sbLinea.Length); //cada vez se limpia el chorizo
                        sbLinea.Append(rdAtrasosTemp["TipoRegistro"]);
                        sbLinea.Append(rdAtrasosTemp["TipoDocumento"]);
                        sbLinea.Append(rdAtrasosTemp["NumDocumento"]);
                        sbLinea.Append(rdAtrasosTemp["Empleado"]);
                        sbLinea.Append(rdAtrasosTemp["Filler1"]);
                        sbLinea.Append(rdAtrasosTemp["TipoCuenta"]);
                        sbLinea.Append(rdAtrasosTemp["NumeroCuenta"]);
                        sbLinea.Append(rdAtrasosTemp["Valor"]);
                        sbLinea.Append(rdAtrasosTemp["Filler2"]);
                        sbLinea.Append(rdAtrasosTemp["Filler3"]);
                        sbLinea.Append(rdAtrasosTemp["CodSuperBancaria"]);
                        sbLinea.Append(rdAtrasosTemp["Ciudad"]);
                        sbLinea.Append(rdAtrasosTemp["Adenda"]);
                        // A literal zero is written between Adenda and NumFactura; it has no
                        // column in the query.
                        sbLinea.Append('0');
                        sbLinea.Append(rdAtrasosTemp["NumFactura"]);
                        sbLinea.Append(rdAtrasosTemp["Fax"]);
                        sbLinea.Append(rdAtrasosTemp["Libranza"]);
                        sbLinea.Append(rdAtrasosTemp["ArcAdicional"]);
                        sbLinea.Append(rdAtrasosTemp["Filler4"]);

                        if (bCterEspeciales)
                           sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                        prcHerramientas.GenerarNodoGuia(rdAtrasosTemp);
                        prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                     }
                  }
               }

               // Order matters: the file is finished, then stored under the request as TXT, and
               // only then is the request marked Terminado.
               prcHerramientas.TerminarGeneracionArchivo();
               prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
               bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
            };
         }
         catch (Exception ex)
         {
            // Any failure, including SQL or XML parameter errors, is logged and stored as the
            // request's Error state with the full exception text.
            UtilHG.EventoCatch(ex);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
         }
         finally
         {
            // Runs after the using block, so it only closes the connection when it is still
            // reported open.
            if (cnBD != null && cnBD.State == ConnectionState.Open)
               cnBD.Close();
         }
      }

      /// <summary>
      /// Aca debe recibir los parametros
      /// </summary>
      public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
      {
         // Values are only stored here; the XML is not checked until ResultadoParametro reads it
         // during Ejecutar.
         sParamXML = ParamXML;
         CodPeticion = pCodPeticion;
         bCterEspeciales = CterEspeciales;
         bArchivoBase = ArchivoBase;

         // Replaces the PeticionBD created in the constructor, then marks the request as in
         // process before any file work starts.
         bdPeticion = new PeticionBD(Motor);
         bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");


      }

      /// <summary>
      /// Reads the Param element at position iIndex (zero-based) inside Params of the first
      /// PeticionReporte element; an index beyond the list makes the node null and the call throws.
      /// </summary>
      private object ResultadoParametro(int iIndex)
      {
         decimal iCodigo;
         object Valor;
         string tipodatoDinamico;

         XmlDocument xmlDoc = new XmlDocument();
         xmlDoc.LoadXml(sParamXML);
         XmlNode xmlNode = xmlDoc.GetElementsByTagName("PeticionReporte")[0];
         XmlNode xmlNodoParam = xmlNode.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

         // Cod must parse as a decimal or the call throws, even though only Valor is returned.
         iCodigo = decimal.Parse(xmlNodoParam.SelectSingleNode("Cod").InnerText);
         tipodatoDinamico = (xmlNodoParam.SelectSingleNode("TipoDato").InnerText).ToString();
         // TipoDato F means a date given in yyyy/MM/dd form and returned as DateTime; every other
         // type is returned as the raw text.
         if (tipodatoDinamico == "F")
            Valor = DateTime.ParseExact(xmlNodoParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
         else
            Valor = xmlNodoParam.SelectSingleNode("Valor").InnerText.ToString();
         return Valor;
      }

   }

}
