/*
 * Searches formula groups by code and description and shows the result in FiltroEstandarUC, which
 * also handles export; deleting a group reloads the grid. Motor is built from the session
 * certificate in the Init handler and every database call in the control uses it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.CL.BD;
using EVROLIN.HG.Web;
using EVROLIN.HG.Proceso;

namespace EvbeLio.CL.Web
{
	public class FormulaGrupoFltUC : IUserControlFiltro
	{
	    protected Label lblMensajes;
	    protected TextBox txtFormulaGrupo;
	    protected TextBox txtCodFormulaGrupo;
	    protected Button btnBuscar;
	    protected FiltroEstandarUC FiltroEstandarUC1;

	    Motor Motor;

	    private void Page_Load(object sender, System.EventArgs e)
	    {
	        this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
	        this.Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());

	        // Label text is kept in view state, so it is cleared on each load to drop messages
	        // from an earlier postback.
	        lblMensajes.Text = "";
	    }

	    protected override void OnInit(EventArgs e)
	    {
	        // Wiring before base.OnInit lets the Init event raised there reach
	        // FormulaGrupoFltUC_Init, so Motor is set before Load.
	        InitializeComponent();

	        base.OnInit(e);
	    }

	    private void InitializeComponent()
	    {
	        this.btnBuscar.Click += new EventHandler(this.btnBuscar_Click);
	        this.Load += new EventHandler(this.Page_Load);
	        this.Init += new EventHandler(this.FormulaGrupoFltUC_Init);
	    }

	    private void FormulaGrupoFltUC_Init(object sender, System.EventArgs e)
	    {
	        // Inicio Cabecera (Puede llegar modificación) -------------------
	        Motor = new Motor((Certificado)this.Page.Session["Certificado"]);
	        // Fin Cabecera --------------------------------------------------
	    }

	    public void CargarDataGrid()
	    {
            using (FormulaGrupoBD FormulaGrupoBD = new FormulaGrupoBD(Motor))
            {
                // Both text boxes go to the query as typed; the numeric check on the code is done
                // in btnBuscar_Click.
                IDbCommand cmd = FormulaGrupoBD.CargarFiltroII(txtCodFormulaGrupo.Text, txtFormulaGrupo.Text);
                FiltroEstandarUC1.CargarDatosCommand(cmd);
            }
	    }

	    private void btnBuscar_Click(object sender, EventArgs e)
	    {
	        string Mensaje = "";

	        // The code may be empty or numeric; for example "12a" sets the message and no query
	        // runs.
	        if (txtCodFormulaGrupo.Text != "" && !Validar.EsNumero(txtCodFormulaGrupo.Text))
	            Mensaje = "El Código no es válido";

	        if (Mensaje == "") 
	        {
	            try
	            {
	                using (FormulaGrupoBD FormulaGrupoBD = new FormulaGrupoBD(Motor))
	                {
	                    FormulaGrupoBD.Seleccionar(0);
	                    
                        CargarDataGrid();
	                }
	            }
	            catch (ApplicationException ex)
	            {
	                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "FormulaGrupoFltUC");
	            }
	            catch (Exception ex)
	            {
	                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "FormulaGrupoFltUC");
	            }
	        }
	        else
	            lblMensajes.Text = Mensaje;
	    }

	    public override void Configuracion()
        {
            ConfigurarBotones(false, true, true); //(CBN, CBE, CBV)
        }

		public override void Eliminar(Dictionary<string, string> ParametrosReservados)
		{
		    // The group code comes from the grid's reserved parameters; decimal.Parse throws on a
		    // non-numeric value and nothing here catches it.
		    string CodFormulaGrupo = ParametrosReservados["CODFORMULAGRUPO"];

            using (FormulaGrupoBD FormulaGrupoBD = new FormulaGrupoBD(Motor))
            {
                FormulaGrupoBD.Borrar(decimal.Parse(CodFormulaGrupo));
                // Reloads with the current filter so the deleted group no longer appears.
                CargarDataGrid();
            }
		}

		public override void Exportar()
		{
		    FiltroEstandarUC1.Exportar();
		}
	}
}
