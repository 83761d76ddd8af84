/*
 * A form control that inserts or updates one employee evaluation, chosen by the "Modo" query
 * value. On the first request it binds all evaluations and the top-level indicators. In mode "I"
 * it hides the result box; otherwise CargarDatos reads the record named by the CodEmpleado and
 * CodEvaluacion query values and fills the form. The TextChanged handlers resolve employee and
 * evaluator names as codes are typed. btnAceptar validates the form, turns empty optional texts
 * into DBNull and checkboxes into "S"/"N", calls Insertar or Actualizar, and redirects to the URL
 * from NavegarControl.Ejecutar. The Motor and name lookup come from the Init handler.
 */
using System;
using System.IO; using System.Web; using System.Web.Security; using System.Web.Services; using System.Xml; using System.Xml.Serialization; using System.Collections; using System.Collections.Generic; using System.ComponentModel; using System.Text; using System.Globalization; using System.Resources; using System.Data; using System.Data.SqlClient; using System.Drawing; using System.Drawing.Imaging; using System.Web.UI; using System.Web.UI.WebControls; using System.Web.UI.HtmlControls; using EVROLIN.HG.Comun; using EVROLIN.HG.Web; using EVROLIN.HG.BD; using EvbeLio; using EvbeLio.ED.BD;
using EvbeLio.ED.Web;

namespace EvbeLio.ED.Web
{
	public class EvaluacionEmpleadoUC: UserControl
	{
		protected TextBox txtEvaluador;
		protected TextBox txtPuntosFuertes;
		protected TextBox txtPuntosDebiles;
		protected CheckBox chkRecursoReposicion;
		protected CheckBox chkRecursoApelacion;
		/// <summary>
		/// Set from the request on every Load, postbacks included, because btnAceptar runs after
		/// Load and chooses between insert and update by this value ("I" or "U").
		/// </summary>
		private string sModo;
		private Motor Motor;
		protected TextBox txtRecomendaciones;
		protected TextBox txtResultadoFinal;
		protected Label lblMensajes;
		protected Button btnCodEmpleado;
		protected TextBox txtCodEmpleado;
		protected Button btnCodEvaluador;
		protected TextBox txtCodEvaluador;
		protected Button btnAceptar;
		protected TextBox txtEmpleado;
		protected DropDownList ddlCodIndicador;
		protected DropDownList ddlCodEvaluacion;
		private BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;
		
		void Page_Load(object sender, System.EventArgs e)
		{
			sModo = Page.Request.Params["Modo"];
			this.Page.RegisterStartupScript("Buscar",EVROLIN.HG.Web.BuscarJs.Buscar());
			// Each lookup button fills its own pair of boxes: the code box and the name box, for
			// the employee and for the evaluator.
			btnCodEmpleado.Attributes.Add("onclick"
				,BuscarEDJs.BuscarEmpleado_VIPPIl("",txtCodEmpleado.ClientID,txtEmpleado.ClientID));			
			
			btnCodEvaluador.Attributes.Add("onclick"
				,BuscarEDJs.BuscarEmpleado_VIPPIl("",txtCodEvaluador.ClientID,txtEvaluador.ClientID));

			if (!this.Page.IsPostBack)
			{
				// An unfiltered evaluation list. In update mode CargarDatos then replaces it,
				// through CargaEvaluaciones, with only that employee's evaluations.
				EvaluacionesLsSel bsEvaluaciones=new EvaluacionesLsSel(Motor,false);
				bsEvaluaciones.CargarDatos();
				ddlCodEvaluacion.DataSource=bsEvaluaciones.DataSource;
				ddlCodEvaluacion.DataTextField=bsEvaluaciones.DataTextField;
				ddlCodEvaluacion.DataValueField=bsEvaluaciones.DataValueField;
				ddlCodEvaluacion.DataBind();

					IndicadorLsSel bsIndicador=new IndicadorLsSel(Motor,false);
					// Limits the list to top-level indicators, those whose CodPadre is empty or
					// null.
					bsIndicador.Condicion="CodPadre='' or CodPadre is null";
					bsIndicador.CargarDatos();
					ddlCodIndicador.DataSource=bsIndicador.DataSource;
					ddlCodIndicador.DataTextField=bsIndicador.DataTextField;
					ddlCodIndicador.DataValueField=bsIndicador.DataValueField;
					ddlCodIndicador.DataBind();

				// Any mode other than "I" loads the record and needs CodEmpleado and CodEvaluacion
				// query values that parse as decimals, or decimal.Parse throws.
				if(sModo=="I") txtResultadoFinal.Visible=false;
				else CargarDatos(decimal.Parse(this.Page.Request.Params["CodEmpleado"])
					,decimal.Parse(this.Page.Request.Params["CodEvaluacion"]));

			}
		}
		
		protected override void OnInit(EventArgs e)
		{
			// The Init handler is subscribed before base.OnInit raises Init, so Motor and the
			// lookup exist before Load.
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{
			this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
			this.txtCodEvaluador.TextChanged += new System.EventHandler(this.txtCodEvaluador_TextChanged);
			this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
			this.Load += new System.EventHandler(this.Page_Load);
			this.Init += new System.EventHandler(this.EvaluacionEmpleadoUC_Init);
		}

		/// <summary>
		/// The checks run in order and only the first failure sets the message. For example, an
		/// empty evaluation list gives "Debe escoger una Evaluacion" whatever the other fields
		/// hold. A numeric code with a blank name box means the lookup failed.
		/// </summary>
		private void btnAceptar_Click(object sender, System.EventArgs e)
		{
			string sMensaje="";
			EvaluacionEmpleadoBD bdEvaluacionEmpleado=new EvaluacionEmpleadoBD(Motor);

			if(ddlCodEvaluacion.Items.Count==0) sMensaje="Debe escoger una Evaluacion"; 
			else if(txtCodEmpleado.Text=="" || !Validar.EsNumero(txtCodEmpleado.Text)) sMensaje="El Codigo del Empleado no es válido"; 
			else if(txtCodEmpleado.Text!="" && txtEmpleado.Text=="") sMensaje="El Empleado no esta registrado";
			else if(ddlCodIndicador.Items.Count==0) sMensaje="Debe escoger un Indicador"; 
			else if(txtCodEvaluador.Text=="" || !Validar.EsNumero(txtCodEvaluador.Text)) sMensaje="El Codigo del Evaluador no es válido"; 
			else if(txtCodEvaluador.Text!="" && txtEvaluador.Text=="") sMensaje="El Evaluador no esta registrado";
			// Empty optional texts become DBNull.Value, so the data layer gets a database null and
			// not an empty string.
			object oPuntosFuertes; 
			if(txtPuntosFuertes.Text!="")oPuntosFuertes=(object)(txtPuntosFuertes.Text);
			else oPuntosFuertes=System.DBNull.Value;
			object oPuntosDebiles; 
			if(txtPuntosDebiles.Text!="")oPuntosDebiles=(object)(txtPuntosDebiles.Text);
			else oPuntosDebiles=System.DBNull.Value;
			object oRecomendaciones; 
			if(txtRecomendaciones.Text!="") oRecomendaciones=(object)(txtRecomendaciones.Text);
			else  oRecomendaciones=System.DBNull.Value;

			if(sMensaje=="")
			{
				try
				{
					// Insert and update pass the same arguments in the same order. Checkboxes
					// become "S" or "N", and the result text is passed as typed.
					if(sModo=="I")
					{
						bdEvaluacionEmpleado.Insertar(decimal.Parse(txtCodEmpleado.Text)
							,decimal.Parse(ddlCodEvaluacion.SelectedItem.Value)
							,ddlCodIndicador.SelectedItem.Value.ToString(),decimal.Parse(txtCodEvaluador.Text)
							,oPuntosFuertes,oPuntosDebiles,oRecomendaciones
							,chkRecursoReposicion.Checked?"S":"N",chkRecursoApelacion.Checked?"S":"N"
							,(object)txtResultadoFinal.Text);
						Response.Redirect(NavegarControl.Ejecutar(this,"Evaluacion del Empleado",sModo));
					}
					else if(sModo=="U")
					{
						bdEvaluacionEmpleado.Actualizar(decimal.Parse(txtCodEmpleado.Text)
							,decimal.Parse(ddlCodEvaluacion.SelectedItem.Value)
							,ddlCodIndicador.SelectedItem.Value.ToString(),decimal.Parse(txtCodEvaluador.Text)
							,oPuntosFuertes,oPuntosDebiles,oRecomendaciones
							,chkRecursoReposicion.Checked?"S":"N",chkRecursoApelacion.Checked?"S":"N"
							,(object)txtResultadoFinal.Text);
						Response.Redirect(NavegarControl.Ejecutar(this,"Evaluacion del Empleado",sModo));
					}
					else lblMensajes.Text="Falta parametro Modo. Consulte con su proveedor del programa";
				}
				catch(Exception err)
				{
					lblMensajes.Text=err.Message;
				}
			}
			else lblMensajes.Text=sMensaje;
		}

		/// <summary>
		/// Only validates and fills the employee name; unlike CargaEvaluaciones it leaves
		/// ddlCodEvaluacion as it is.
		/// </summary>
		private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
		{
			string sMensaje="";

			if(!Validar.EsNumero(txtCodEmpleado.Text)) sMensaje="El Codigo del Empleado no es válido"; 
			else
			{
				string sEmpleado=bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
				if(sEmpleado==null)
				{
					sMensaje="El Empleado no esta registrado"; 
					txtEmpleado.Text="";
				}
				else 
					txtEmpleado.Text=sEmpleado;
			}
			lblMensajes.Text=sMensaje;
		}
		/// <summary>
		/// The same lookup as txtCodEmpleado_TextChanged, plus a rebind of ddlCodEvaluacion with
		/// only this employee's evaluations. CargarDatos calls it to prepare the list before it
		/// selects a value.
		/// </summary>
		private void CargaEvaluaciones()
		{
			string sMensaje="";

			if(!Validar.EsNumero(txtCodEmpleado.Text)) sMensaje="El Codigo del Empleado no es válido"; 
			else
			{
				string sEmpleado=bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
				if(sEmpleado==null)
				{
					sMensaje="El Empleado no esta registrado"; 
					txtEmpleado.Text="";
				}
				else 
				{
					txtEmpleado.Text=sEmpleado;
					decimal dCodEmpleado;
					if(decimal.TryParse(txtCodEmpleado.Text,out dCodEmpleado))
					{
						EvaluacionLsSel bsEvaluaciones=new EvaluacionLsSel(Motor,false);
						bsEvaluaciones.Condicion="CodEmpleado=" + dCodEmpleado.ToString(CultureInfo.InvariantCulture);
						bsEvaluaciones.CargarDatos();
						ddlCodEvaluacion.DataSource=bsEvaluaciones.DataSource;
						ddlCodEvaluacion.DataTextField=bsEvaluaciones.DataTextField;
						ddlCodEvaluacion.DataValueField=bsEvaluaciones.DataValueField;
						ddlCodEvaluacion.DataBind();
					}
					else sMensaje="El Codigo del Empleado no es válido";
				}
			}
			lblMensajes.Text=sMensaje;
		}
		
		/// <summary>
		/// Resolves the evaluator through the same employee lookup and writes the result to the
		/// evaluator boxes.
		/// </summary>
		private void txtCodEvaluador_TextChanged(object sender, System.EventArgs e)
		{
			string sMensaje="";
			if(!Validar.EsNumero(txtCodEvaluador.Text)) sMensaje="El Codigo del Evaluador no es válido"; 
			else
			{
				string sEmpleado=bsBuscarDescripcionEmpleado.Valor(txtCodEvaluador.Text);
				if(sEmpleado==null)
				{
					sMensaje="El Evaluador no esta registrado"; 
					txtEvaluador.Text="";
				}
				else txtEvaluador.Text=sEmpleado;
			}
			lblMensajes.Text=sMensaje;
		}

		/// <summary>
		/// Requires exactly one row for the key pair; 0 rows, for example, shows "Registros
		/// leidos=0". Any exception from the read or from filling the fields is shown in
		/// lblMensajes.
		/// </summary>
		private void CargarDatos(decimal dCodEmpleado,decimal dCodEvaluacion)
		{
			EvaluacionEmpleadoBD bdEvaluacion=new EvaluacionEmpleadoBD(Motor);
			try
			{
				bdEvaluacion.Seleccionar(dCodEmpleado,dCodEvaluacion);
				EvaluacionEmpleadoDs.EvaluacionEmpleado_TEDDataTable dt
					=(EvaluacionEmpleadoDs.EvaluacionEmpleado_TEDDataTable)bdEvaluacion.DataSource;
				if(dt.Rows.Count==1)
				{
					EvaluacionEmpleadoDs.EvaluacionEmpleado_TEDRow dr=(EvaluacionEmpleadoDs.EvaluacionEmpleado_TEDRow )dt.Rows[0];
					txtCodEmpleado.Text=dCodEmpleado.ToString();
					// Must run before the evaluation is selected, because it rebinds
					// ddlCodEvaluacion and a selection made earlier would be lost.
					CargaEvaluaciones();
					txtEmpleado.Text=bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
					// When no item has the value, FindByValue returns null, IndexOf gives -1, and
					// SelectedIndex -1 clears the selection.
					ddlCodEvaluacion.SelectedIndex=ddlCodEvaluacion.Items.IndexOf(ddlCodEvaluacion.Items.FindByValue(dCodEvaluacion.ToString()));
					ddlCodIndicador.SelectedIndex=ddlCodIndicador.Items.IndexOf(ddlCodIndicador.Items.FindByValue(dr.CodIndicador.ToString()));
					txtCodEvaluador.Text=dr.CodEvaluador.ToString();
					txtEvaluador.Text=bsBuscarDescripcionEmpleado.Valor(txtCodEvaluador.Text);
					// Each IsXNull check comes before the property read, because a typed row
					// property throws StrongTypingException when the column holds DBNull.
					if (!dr.IsPuntosFuertesNull()) txtPuntosFuertes.Text=dr.PuntosFuertes ?? "";
					if (!dr.IsPuntosDebilesNull()) txtPuntosDebiles.Text=dr.PuntosDebiles ?? "";
					if (!dr.IsRecomendacionesNull()) txtRecomendaciones.Text=dr.Recomendaciones ?? "";
					// Only "S" checks the box; any other stored value leaves it unchecked.
					if (dr.RecursoReposicion=="S") chkRecursoReposicion.Checked=true;
					else chkRecursoReposicion.Checked=false;
					if (dr.RecursoApelacion=="S") chkRecursoApelacion.Checked=true;
					else chkRecursoApelacion.Checked=false;
					// ResultadoFinal is stored as text. It is parsed to a decimal and passed with
					// the evaluation code to ObtenerResultadoFinal, whose returned text is shown.
					if (!dr.IsResultadoFinalNull()) txtResultadoFinal.Text=bdEvaluacion.ObtenerResultadoFinal(dCodEvaluacion,decimal.Parse(dr.ResultadoFinal));

					// The employee code and evaluation are locked once a record is loaded, so the
					// update keeps the same keys.
					txtCodEmpleado.ReadOnly=true;
					ddlCodEvaluacion.Enabled=false;
				}
				else
				{
					lblMensajes.Text="No se puede editar. Registros leidos=" + dt.Rows.Count.ToString();
				}
			}
			catch(Exception err)
			{
				lblMensajes.Text=err.Message;
			}
		}

		private void EvaluacionEmpleadoUC_Init(object sender, System.EventArgs e)
		{
			// The session value is cast to Certificado; a missing entry passes null to Motor.
			Motor=new Motor((Certificado)Page.Session["Certificado"]);
			bsBuscarDescripcionEmpleado=new BuscarDescripcionEmpleado(Motor);
		}
	}
}
