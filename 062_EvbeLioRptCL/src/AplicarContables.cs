/*
 * Assigns debit and credit ledger accounts to the liquidation rows of one payroll run, as a
 * background request whose progress is reported through PeticionBD. The constructor prepares three
 * update commands on one connection, with SQL chosen for Oracle or SQL Server. Inicializar then
 * stores the request's XML parameters and code. Ejecutar runs the commands in a fixed order: clear
 * both accounts, fill debit, fill credit. Each command gets the same three values, read by
 * position from the XML by ResultadoParametro, and failures are logged and stored as the request's
 * error state instead of being thrown.
 */
using System;
using System.Data;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;

namespace EvbeLio.Rpt.CL
{
	public class AplicarContables  : BaseBD, IArchivosPLanos
	{
		/// <summary>
		/// Single connection shared by the three commands and released in DisposeObject.
		/// </summary>
		private IDbConnection cnBD;
		private PeticionBD bdPeticion;
		/// <summary>
		/// Code of the request whose state bdPeticion updates; it stays at its default until
		/// Inicializar sets it.
		/// </summary>
		private long CodPeticion;
        /// <summary>
        /// Clears CtaDebito and CtaCredito on the selected rows; it must run before the two fill
        /// commands so rows with no matching account end up null instead of keeping an earlier
        /// assignment.
        /// </summary>
        private IDbCommand dcUpdLiqCuentas;
        private IDbCommand dcUpdLiqDebito;
        private IDbCommand dcUpdLiqCredito;
		/// <summary>
		/// Request XML that ResultadoParametro parses; Ejecutar must follow Inicializar, which sets
		/// it.
		/// </summary>
		private String sParamXML="";


		public AplicarContables(Motor MotorBD):base(MotorBD)
		{
			try
			{
				cnBD = Motor.CrearConnection();
				bdPeticion = new PeticionBD(Motor);

                dcUpdLiqCuentas = Motor.CrearCommand(cnBD);
                dcUpdLiqDebito = Motor.CrearCommand(cnBD);
                dcUpdLiqCredito = Motor.CrearCommand(cnBD);

				// The SQL depends on the database engine, but both variants select the same rows:
				// liquidation rows whose scheme belongs to the CodEsquemaGrupo group, whose
				// procedencia belongs to the CodGrupoProcedencia group, and whose payroll equals
				// CodNomina and has a ProcesoLiquidacion_TCL row in state 'P'.
				switch (Motor.Certificado.TipoBD)
				{
					case EnumTipoBD.Oracle:
                        // The value CrearParam returns is spliced into the text as the
                        // placeholder, so each command carries its own named parameters, which
                        // Ejecutar fills through ValorParam under the same names.
                        dcUpdLiqCuentas.CommandText = " Update Liquidacion_TCL L Set L.CtaDebito = null, L.CtaCredito = null where Exists(Select * From EsquemaGrupoDet_TCL DGE,GrupoProcedenciaDet_TCL  DGP where DGE.CodEsquema = L.CodEsquema and DGE.CodEsquemaGrupo=" + Motor.CrearParam(dcUpdLiqCuentas, "CodEsquemaGrupo") + " and DGP.CodGrupoProcedencia = " + Motor.CrearParam(dcUpdLiqCuentas, "CodGrupoProcedencia") + " and DGP.CodProcedencia = L.CodProcedencia) and Exists (Select * from ProcesoLiquidacion_TCL Lb  where Lb.CodNomina=l.CodNomina and Lb.Estado='P' and Lb.CodNomina= " + Motor.CrearParam(dcUpdLiqCuentas, "CodNomina") + ")";
                        // Timeout is 1000 seconds because these updates scan whole payroll runs.
                        dcUpdLiqCuentas.CommandTimeout = 1000;

                        // An account matches on concept and concept type, CuentaTipo 'D', and on
                        // scheme, area (taken from the VinculacionDet row) and the third party's
                        // Publica flag, where a null in CuentaConcepto_TCL acts as a wildcard. The
                        // trailing Exists repeats the lookup so rows without a match are not
                        // touched; without it the scalar subquery would set them to null. If two
                        // account rows match, Oracle rejects the scalar subquery and the update
                        // fails.
                        dcUpdLiqDebito.CommandText = " Update Liquidacion_TCL L set L.CtaDebito = (Select Cta.CodCuenta From CuentaConcepto_TCL Cta, VinculacionDet_TPP CC where (L.CodConcepto = Cta.CodConcepto and L.TipoConcepto = Cta.TipoConcepto) and CC.NumVinculacion= L.NumVinculacion and CC.VinculacionDet= L.VinculacionDet and Cta.CuentaTipo = 'D' and (Cta.CodEsquema = L.CodEsquema or Cta.CodEsquema is null) and (Cta.CodArea = CC.CodAREA or Cta.CodArea is null) And (Cta.EsPublica is NULL Or Cta.EsPublica = (  Select t.Publica  From Terceros_TCL t  Where t.CodTercero=l.CodTercero))) where Exists (Select * from ProcesoLiquidacion_TCL Lb  where Lb.CodNomina=l.CodNomina and Lb.Estado='P' and Lb.CodNomina=" + Motor.CrearParam(dcUpdLiqDebito, "CodNomina") + ") and Exists( Select\t* From EsquemaGrupoDet_TCL DGE, GrupoProcedenciaDet_TCL DGP where DGE.CodEsquema = L.CodEsquema and DGE.CodEsquemaGrupo=" + Motor.CrearParam(dcUpdLiqDebito, "CodEsquemaGrupo") + " and DGP.CodGrupoProcedencia =" + Motor.CrearParam(dcUpdLiqDebito, "CodGrupoProcedencia") + " and DGP.CodProcedencia = L.CodProcedencia) and Exists( Select 'X' From CuentaConcepto_TCL Cta, VinculacionDet_TPP CC where (L.CodConcepto = Cta.CodConcepto and L.TipoConcepto = Cta.TipoConcepto) and CC.NumVinculacion= L.NumVinculacion and CC.VinculacionDet= L.VinculacionDet and Cta.CuentaTipo = 'D' and (Cta.CodEsquema = L.CodEsquema or Cta.CodEsquema is null) and (Cta.CodArea = CC.CodAREA or Cta.CodArea is null) And (Cta.EsPublica is NULL Or Cta.EsPublica = (  Select t.Publica  From Terceros_TCL t  Where t.CodTercero=l.CodTercero)))";
                        dcUpdLiqDebito.CommandTimeout = 1000;

                        // Same lookup as the debit command with CuentaTipo 'C', writing
                        // CtaCredito.
                        dcUpdLiqCredito.CommandText = " Update Liquidacion_TCL L set L.CtaCredito = (Select cta.CodCuenta From CuentaConcepto_TCL Cta, VinculacionDet_TPP CC where (L.CodConcepto = Cta.CodConcepto and L.TipoConcepto = Cta.TipoConcepto) and CC.NumVinculacion = L.NumVinculacion and CC.VinculacionDet = L.VinculacionDet and Cta.CuentaTipo = 'C' and (Cta.CodEsquema = L.CodEsquema or Cta.CodEsquema is null) and (Cta.CodArea = CC.CodAREA or Cta.CodArea is null) And (Cta.EsPublica is NULL Or Cta.EsPublica = (  Select t.Publica  From Terceros_TCL t  Where t.CodTercero=l.CodTercero))) where Exists (Select * from ProcesoLiquidacion_TCL Lb  where Lb.CodNomina=l.CodNomina and Lb.Estado='P' and Lb.CodNomina=" + Motor.CrearParam(dcUpdLiqCredito, "CodNomina") + ") and Exists( Select\t* From EsquemaGrupoDet_TCL DGE, GrupoProcedenciaDet_TCL  DGP where DGE.CodEsquema = L.CodEsquema and DGE.CodEsquemaGrupo=" + Motor.CrearParam(dcUpdLiqCredito, "CodEsquemaGrupo") + " and DGP.CodGrupoProcedencia =" + Motor.CrearParam(dcUpdLiqCredito, "CodGrupoProcedencia") + " and DGP.CodProcedencia = L.CodProcedencia) and Exists( Select 'X' From CuentaConcepto_TCL Cta, VinculacionDet_TPP CC where (L.CodConcepto = Cta.CodConcepto and L.TipoConcepto = Cta.TipoConcepto) and CC.NumVinculacion = L.NumVinculacion and CC.VinculacionDet = L.VinculacionDet and Cta.CuentaTipo = 'C' and (Cta.CodEsquema = L.CodEsquema or Cta.CodEsquema is null) and (Cta.CodArea = CC.CodAREA or Cta.CodArea is null) And (Cta.EsPublica is NULL Or Cta.EsPublica = (  Select t.Publica  From Terceros_TCL t  Where t.CodTercero=l.CodTercero)))";
                        dcUpdLiqCredito.CommandTimeout = 1000;

						break;

					case EnumTipoBD.SqlServer:
                        dcUpdLiqCuentas.CommandText = " Update liquidacion_tcl Set CtaDebito = null, CtaCredito = null where Exists(Select * From EsquemaGrupoDet_TCL DGE,GrupoProcedenciaDet_TCL DGP where DGE.CodEsquema=liquidacion_tcl.CodEsquema and DGE.CodEsquemaGrupo=" + Motor.CrearParam(dcUpdLiqCuentas, "CodEsquemaGrupo") + " and DGP.CodGrupoProcedencia = " + Motor.CrearParam(dcUpdLiqCuentas, "CodGrupoProcedencia") + " and DGP.CodProcedencia = liquidacion_tcl.CodProcedencia) and Exists (Select * from ProcesoLiquidacion_TCL Lb  where Lb.CodNomina=liquidacion_tcl.CodNomina and Lb.Estado='P' and Lb.CodNomina=" + Motor.CrearParam(dcUpdLiqCuentas, "CodNomina") + ")";
                        dcUpdLiqCuentas.CommandTimeout = 1000;

                        // SQL Server form uses UPDATE ... FROM with a join, which only updates
                        // rows that find a matching account, so no extra Exists guard is needed;
                        // if several accounts match, one of them is written with no defined
                        // choice.
                        dcUpdLiqDebito.CommandText = " Update liquidacion_tcl set CtaDebito=Cta.CodCuenta From CuentaConcepto_TCL Cta, VinculacionDet_TPP CC where liquidacion_tcl.CodConcepto=Cta.CodConcepto and liquidacion_tcl.TipoConcepto=Cta.TipoConcepto and CC.NumVinculacion= liquidacion_tcl.NumVinculacion and CC.VinculacionDet= liquidacion_tcl.VinculacionDet and Cta.CuentaTipo = 'D' and (Cta.CodEsquema = liquidacion_tcl.CodEsquema or Cta.CodEsquema is null) and (Cta.CodArea = CC.CodAREA or Cta.CodArea is null) And (Cta.EsPublica is NULL Or Cta.EsPublica = (  Select t.Publica  From Terceros_TCL t  Where t.CodTercero=liquidacion_tcl.CodTercero)) and Exists (Select * from ProcesoLiquidacion_TCL Lb  where Lb.CodNomina=liquidacion_tcl.CodNomina and Lb.Estado='P' and Lb.CodNomina=" + Motor.CrearParam(dcUpdLiqDebito, "CodNomina") + ") and Exists( Select * From EsquemaGrupoDet_TCL DGE, GrupoProcedenciaDet_TCL DGP where DGE.CodEsquema = liquidacion_tcl.CodEsquema and DGE.CodEsquemaGrupo=" + Motor.CrearParam(dcUpdLiqDebito, "CodEsquemaGrupo") + " and DGP.CodGrupoProcedencia =" + Motor.CrearParam(dcUpdLiqDebito, "CodGrupoProcedencia") + " and DGP.CodProcedencia = liquidacion_tcl.CodProcedencia)";
                        dcUpdLiqDebito.CommandTimeout = 1000;

                        dcUpdLiqCredito.CommandText = " Update liquidacion_tcl set liquidacion_tcl.CtaCredito=cta.CodCuenta From CuentaConcepto_TCL Cta, VinculacionDet_TPP CC where liquidacion_tcl.CodConcepto = Cta.CodConcepto and liquidacion_tcl.TipoConcepto = Cta.TipoConcepto and CC.NumVinculacion = liquidacion_tcl.NumVinculacion and CC.VinculacionDet = liquidacion_tcl.VinculacionDet and Cta.CuentaTipo = 'C' and (Cta.CodEsquema = liquidacion_tcl.CodEsquema or Cta.CodEsquema is null) and (Cta.CodArea = CC.CodAREA or Cta.CodArea is null) And (Cta.EsPublica is NULL Or Cta.EsPublica = (  Select t.Publica  From Terceros_TCL t  Where t.CodTercero=liquidacion_tcl.CodTercero)) and Exists (Select * from ProcesoLiquidacion_TCL Lb  where Lb.CodNomina=liquidacion_tcl.CodNomina and Lb.Estado='P' and Lb.CodNomina=" + Motor.CrearParam(dcUpdLiqCredito, "CodNomina") + ") and Exists( Select\t* From EsquemaGrupoDet_TCL DGE, GrupoProcedenciaDet_TCL  DGP where DGE.CodEsquema = liquidacion_tcl.CodEsquema and DGE.CodEsquemaGrupo=" + Motor.CrearParam(dcUpdLiqCredito, "CodEsquemaGrupo") + " and DGP.CodGrupoProcedencia =" + Motor.CrearParam(dcUpdLiqCredito, "CodGrupoProcedencia") + " and DGP.CodProcedencia = liquidacion_tcl.CodProcedencia)";
                        dcUpdLiqCredito.CommandTimeout = 1000;

                        break;
					
					// Any other engine leaves the commands without text and records an error on
					// the request.
					default:
						bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, "El motor de BD no ha sido implementado. Consulte con su proveedor de aplicativo");
						break;
				}
			}
			catch(Exception ex)
			{
				// Constructor errors are logged and stored on the request rather than thrown, so
				// the object is still returned to the caller.
				UtilHG.EventoCatch(ex);
				bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
			}

		}

		/// <summary>
		/// Disposes the connection and commands only when disposing is true; the fields are nulled
		/// in either case, so the object cannot run Ejecutar again afterwards.
		/// </summary>
		public void DisposeObject(bool disposing)
		{
			if(disposing)
			{	
				cnBD.Dispose();
                dcUpdLiqCuentas.Dispose();
                dcUpdLiqDebito.Dispose();
                dcUpdLiqCredito.Dispose();
			}
			cnBD=null;
            dcUpdLiqCuentas=null;
            dcUpdLiqDebito=null;
            dcUpdLiqCredito=null;
		}




        public void Inicializar(String ParamXML,long pCodPeticion,Boolean CterEspeciales,Boolean ArchivoBase)
		{
			// Kept as text; ResultadoParametro reparses it on every call.
			sParamXML = ParamXML;
			CodPeticion =pCodPeticion;
			CterEspeciales=CterEspeciales;
			ArchivoBase=ArchivoBase;
			// A fresh PeticionBD replaces the one from the constructor before the request is
			// marked as in process.
			bdPeticion = new PeticionBD(Motor);
			bdPeticion.CambiarEstado(CodPeticion,enumPeticionEstado.Proceso, "Iniciando...");
		}



		/// <summary>
		/// Ignores its argument and runs the parameterless overload, so the work can be handed to
		/// any callback that takes a single object.
		/// </summary>
		public void Ejecutar(Object o)
		{

			Ejecutar();
		}	


		public void Ejecutar()
		{
			try
			{
				// Each step first updates the request's message so progress is visible while the
				// long updates run.
				bdPeticion.CambiarEstado(CodPeticion,enumPeticionEstado.Proceso, "Aplicando Cuentas Contables");
                // Param positions 0, 1 and 2 are the scheme group, procedencia group and payroll
                // codes, in that order, for all three commands.
                Motor.ValorParam(dcUpdLiqCuentas, "CodEsquemaGrupo", ResultadoParametro(0));
                Motor.ValorParam(dcUpdLiqCuentas, "CodGrupoProcedencia", ResultadoParametro(1));
                Motor.ValorParam(dcUpdLiqCuentas, "CodNomina", ResultadoParametro(2));
                // Clearing runs first; the fill commands only touch rows that find an account, so
                // without this step a row whose account rule was removed would keep its old
                // account.
                Motor.EjecutarNoQuery(dcUpdLiqCuentas);
				

                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Aplicando Cuentas Debito");
                Motor.ValorParam(dcUpdLiqDebito, "CodEsquemaGrupo", ResultadoParametro(0));
                Motor.ValorParam(dcUpdLiqDebito, "CodGrupoProcedencia", ResultadoParametro(1));
                Motor.ValorParam(dcUpdLiqDebito, "CodNomina", ResultadoParametro(2));
                Motor.EjecutarNoQuery(dcUpdLiqDebito);


                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Aplicando Cuentas Credito");
                Motor.ValorParam(dcUpdLiqCredito, "CodEsquemaGrupo", ResultadoParametro(0));
                Motor.ValorParam(dcUpdLiqCredito, "CodGrupoProcedencia", ResultadoParametro(1));
                Motor.ValorParam(dcUpdLiqCredito, "CodNomina", ResultadoParametro(2));
                Motor.EjecutarNoQuery(dcUpdLiqCredito);



				// Reached only when all three updates succeed; an exception in any step skips
				// this, and the catch records Error with the full exception text.
				bdPeticion.CambiarEstado(CodPeticion,enumPeticionEstado.Terminado, "Proceso Terminado");
			}
			catch(Exception ex)
			{
				UtilHG.EventoCatch(ex);
				bdPeticion.CambiarEstado(CodPeticion,enumPeticionEstado.Error, ex.ToString());
			}
		}


		/// <summary>
		/// Reads the iIndex-th Param under PeticionReporte/Params from the stored XML. TipoDato 'F'
		/// makes Valor a DateTime in yyyy/MM/dd form; any other type returns Valor as a string, so
		/// a Param with TipoDato 'N' and Valor '15' yields the string '15'. A missing element, too
		/// few Param nodes or a malformed value throws, which Ejecutar turns into the Error state.
		/// </summary>
		private Object ResultadoParametro(int iIndex)
		{
			Decimal decCod;
			Object	resp;
			String	codTipo;


			XmlDocument xmlPeticion = new XmlDocument();
			xmlPeticion.LoadXml(sParamXML);
			XmlNode xPeticionReporteNode = xmlPeticion.GetElementsByTagName("PeticionReporte")[0];
			XmlNode xParam = xPeticionReporteNode.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

			// Cod must parse as a number or this call throws.
			decCod	= Decimal.Parse(xParam.SelectSingleNode("Cod").InnerText);
			codTipo = xParam.SelectSingleNode("TipoDato").InnerText.ToString();

			// With a null provider the current culture applies, and the '/' in the format stands
			// for that culture's date separator, so Valor must use that separator.
			if(codTipo =="F")
				resp = DateTime.ParseExact(xParam.SelectSingleNode("Valor").InnerText,"yyyy/MM/dd",null);
			else
				resp = xParam.SelectSingleNode("Valor").InnerText.ToString();

			return resp;
		}
	}
}
