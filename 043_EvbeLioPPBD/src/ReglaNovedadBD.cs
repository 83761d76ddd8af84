/*
 * Loads the data-entry rules for a concept and fills a drop-down with its allowed values. Cargar
 * is the entry point. It stores the concept code, clears earlier results and the list, and fetches
 * the unit, validation postfix, error message and pipe-separated domain values only when EsNovedad
 * confirms the concept is a novedad. Unidad and Valores then expose what the last Cargar found.
 */
using System;
using System.Web.UI.WebControls;


using EVROLIN.HG.BD;
using System.Data.Common;


namespace EvbeLio.PP.BD
{
	public class ReglaNovedadBD : BaseBD
	{




		/// <summary>
		/// EsNovedad and BuscarDescripcionExt read the concept code from here instead of taking it
		/// as a parameter; Cargar and CargarReglaValidacion set it.
		/// </summary>
		private string sCodConcepto;
		private string sPosFijo;
		private string sMensajeError;
		private string sUnidad;
		private string sValores;
		private string sDescripciones;



		//---------------------------------------------------------------
		// Constructor
		//---------------------------------------------------------------
		public ReglaNovedadBD(Motor MotorBD) : base (MotorBD)
		{
		}	
	
		//-----------------------------------------------------------------
		// Limpieza de recursos
		//-----------------------------------------------------------------
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{

			}
			base.Dispose (disposing);
		}
	
		//--------------------------------------------------------------------
		public void Cargar(string CodConcepto, DropDownList Valor)
	    {


			sCodConcepto = CodConcepto;;
			// Every result is reset so a concept that is not a novedad leaves empty strings rather
			// than the previous concept's values.
			sPosFijo ="";
			sMensajeError ="";
			sUnidad="";
			sValores ="";
			sDescripciones ="";


			Valor.Items.Clear();


			// Passing an empty string makes EsNovedad use the sCodConcepto stored just above.
			if (EsNovedad(""))
			{

				sUnidad= BuscarDescripcionExt();
				CargarReglaValidacion(CodConcepto);
				CargarDominio(CodConcepto);

				// This guard matters because splitting an empty string yields one empty element,
				// which would add a blank item to the list.
				if (sValores !="")
					LlenarDropDownListValores(Valor,sValores,sDescripciones);


			}

		
		}


		//--------------------------------------------------------------------------
		public string Unidad()
		{
			return sUnidad;
		}
		

		//--------------------------------------------------------------------------
		public string Valores()
		{
			return sValores;
		}


		//-----------------------------------------------------------------------------
		public bool EsNovedad(string CodConcepto)
		{

			// An empty argument keeps the code already stored, so the last concept is reused.
			if (CodConcepto !="")
				sCodConcepto = CodConcepto;

			
			string sSQL ="Select Novedad From Concepto_TCL  Where CodConcepto = "
			   +	Motor.Sql.Cadena(sCodConcepto) +" And Novedad=1";

			// The query returns a row only when Novedad is 1; with no row the default "0" comes
			// back and the method returns false.
			string cSQLRes =Motor.LeerEscalar(sSQL,"0").ToString();		

			if (cSQLRes == "0")
				return false;
			else
				return true;
					
		}


		//-----------------------------------------------------------------------------
		public string  BuscarDescripcionExt()
		{

			string sSQL ="Select UnidadNovedad  From Concepto_TCL C,  UnidadNovedad_TCL UN  Where C.CodUnidadNovedad = UN.CodUnidadNovedad" +
						"  and C.CodConcepto = "
			   +	Motor.Sql.Cadena(sCodConcepto);

			string cSQLRes =Motor.LeerEscalar(sSQL,"").ToString();
			string Res;

			if (cSQLRes =="") 
				Res="";
			else
				Res =cSQLRes;

			return Res;
					
		}



		//--------------------------------------------------------------------------
		public void CargarReglaValidacion(string CodConcepto)
		{

			sCodConcepto = CodConcepto;

			// The postfix and the error message come from two separate lookups on the same join;
			// each falls back to an empty string when the concept has no validation rule.
			string sSQL ="Select Posfijo From Concepto_TCL C, ReglaValidacion_TCL RV Where C.CodReglaValidacion = RV.CodReglaValidacion " +
				" and C.CodConcepto="+Motor.Sql.Cadena(CodConcepto);
			sPosFijo =(string)Motor.LeerEscalar(sSQL,"");


			sSQL ="Select MensajeError From Concepto_TCL C, ReglaValidacion_TCL RV Where C.CodReglaValidacion = RV.CodReglaValidacion " +
				" and C.CodConcepto="+Motor.Sql.Cadena(CodConcepto);
			sMensajeError =(string)Motor.LeerEscalar(sSQL,"");


		}


		//--------------------------------------------------------------------------
		public void CargarDominio(string CodConcepto)
		{

			// Unlike CargarReglaValidacion, this method leaves sCodConcepto unchanged.
			string sSQL ="Select Valores  From Concepto_TCL C,  Dominio_TCL D  Where C.CodDominio = D.CodDominio " +
				" and C.CodConcepto =" + Motor.Sql.Cadena(CodConcepto);
			sValores =(string)Motor.LeerEscalar(sSQL,"");

			sSQL ="Select Descripciones  From Concepto_TCL C, Dominio_TCL D  Where C.CodDominio = D.CodDominio " +
				" and C.CodConcepto ="+Motor.Sql.Cadena(CodConcepto);
			sDescripciones =(string)Motor.LeerEscalar(sSQL,"");

		}

		//--------------------------------------------------------------------------
		public void LlenarDropDownListValores(DropDownList Lista, string Valores, string Descripcion)
		{
		    string sSepara ="|";

			char []vSep = sSepara.ToCharArray();


			// For example, "A|B|C" gives items with text A, B and C and values "1", "2" and "3".
			// An empty segment, as in "A||C", still becomes an item, so positions stay aligned.
			string[] vValores_Array = Valores.Split(vSep);
			
	
			
		    for (int i = vValores_Array.GetLowerBound(0);  i <= vValores_Array.GetUpperBound(0); i++)
			{

				if (Descripcion !="")
				{
					ListItem item = new ListItem(vValores_Array[i].ToString(),(i+1).ToString());
					
					Lista.Items.Add(item);
				}
				else
				{
					ListItem item = new ListItem(vValores_Array[i].ToString(),(i+1).ToString());
					Lista.Items.Add(item);
				}
			  
			}

		}



	}
}
