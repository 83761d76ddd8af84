/*
 * Shows one row of a DataSet table kept in the session as a vertical form of column-name and
 * text-box pairs, with buttons to step between rows, add a row, delete a row and save. On Init the
 * control builds its data access object and a DataView over the session DataSet. On each Load it
 * checks the 1-based record number in txtReg and rebuilds the editors. The previous, next, new and
 * save handlers first call GuardarActual, which copies the text boxes back into the row that
 * number points to; delete skips that step. Changed data is put back into Session["TablaMaestra"],
 * and only the save button passes it to TablaMaestraBD and accepts the changes.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.Odbc;
using System.Configuration.Assemblies;
using log4net;
using log4net.Config;
using System.Security.Cryptography;

namespace EvbeLio.Web
{
    /// <summary>
    /// Control de usuario Tabla Maestra
    /// </summary>
    public class TablaMaestraUC : System.Web.UI.UserControl
    {
        /// <summary>
        /// Data access object whose dsMaestra is the DataSet taken from Session["TablaMaestra"];
        /// only its first table is shown and edited.
        /// </summary>
        TablaMaestraBD bdTablaMaestra;
        protected Table tbColumnas;
        protected TextBox txtReg;
        protected Label lblRegs;
        protected Button btnAnterior;
        protected Button btnSiguiente;
        protected Button btnEliminar;
        protected Button btnNuevo;
        protected Button btnGuardar;
        protected Label lblMensaje;
        /// <summary>
        /// Built in TablaMaestraUC_Init from the session certificate and passed to TablaMaestraBD.
        /// </summary>
        Motor Motor;
        protected Label lblTabla;
        /// <summary>
        /// View of the first table's current rows, so rows marked deleted drop out of Count and
        /// indexing; the 1-based txtReg value minus one indexes into it.
        /// </summary>
        DataView dvDatos;

        /// <summary>
        /// Carga de la página
        /// </summary>
        /// <param name="sender">El objeto que genera el evento</param>
        /// <param name="e">Argumentos del evento</param>
        private void Page_Load(object sender, EventArgs e)
        {
            // On first load the form starts at record 1, or at 0 when the table is empty; 0 means
            // no record is shown.
            if (!Page.IsPostBack)
            {
                try
                {

                    //Presentar el primer registro
                    UbicarAPrimerRegistro();
                    CargarColumnas(true);
                                        
                }
                catch (Exception ex)
                {
                    EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                    lblMensaje.Text = ex.Message;
                }
            }
            else
            {
                // txtReg can be edited by the user, so a non-numeric, zero or negative, or too
                // large value falls back to the first record; e.g. "7" with 5 rows becomes "1".
                // The first check runs before the int.Parse calls, so they only see numeric text.
                if (!Validar.EsNumero(txtReg.Text)) UbicarAPrimerRegistro();
                if ((int.Parse(txtReg.Text) > 0) == false) UbicarAPrimerRegistro();
                if (int.Parse(txtReg.Text) > dvDatos.Count) UbicarAPrimerRegistro();
                // Editors are rebuilt on every postback with the same IDs, so GuardarActual in the
                // button handlers, which run after Load, finds the text boxes to read.
                CargarColumnas(true);
            }
        }

        /// <summary>
        /// Sets the record number to 1, or to 0 when the view has no rows.
        /// </summary>
        private void UbicarAPrimerRegistro()
        {
            if (dvDatos.Count > 0)
                txtReg.Text = "1";
            else
                txtReg.Text = "0";
        }

        /// <summary>
        /// Rebuilds tbColumnas with one row per column of the first table: the column name, then a
        /// text box whose ID is "txtColumna_" plus the column name, e.g. "txtColumna_Nombre". When
        /// CargarDatosDesdeDataset is true and a record is selected, each box gets that row's value
        /// at the same column position.
        /// </summary>
        private void CargarColumnas(bool CargarDatosDesdeDataset)
        {
            TableRow row;
            TableCell cell;
            TextBox txt = null;
            TextBox txtVal = null;
            DropDownList ddl;
            Button btn = null;
            string sTipoCnt;
            string tipod;
            int iReg = -1;
            int index = 0;
            

            Reiniciar();

            lblRegs.Text = dvDatos.Count.ToString();


            DataRow dr = null;
            // txtReg "3" gives iReg 2, the third row of the view; "0" gives -1, which leaves dr
            // null and the boxes empty.
            if (Validar.EsNumero(txtReg.Text))
                iReg = int.Parse(txtReg.Text) - 1;
            if (iReg != -1)
                dr = dvDatos[iReg].Row;

            //Recorrer todas las columnas de la tabla
            foreach(DataColumn Column in bdTablaMaestra.dsMaestra.Tables[0].Columns)
            {
                
                //Construir contenido de la celda
                row = new TableRow();
                tbColumnas.Rows.Add(row);
                
                

                //Una celda para la descripcion
                cell = new TableCell();
                cell.Text = Column.ColumnName;
                row.Cells.Add(cell);
                
                cell = new TableCell();
                row.Cells.Add(cell);

                

                //Identificar si es una columna de texto, numero o si esta asociada a un catalogo
                sTipoCnt = "txt";

                // sTipoCnt is set to "txt" just above, so only the text box branch runs, and it
                // sets txt for the value assignment below.
                switch (sTipoCnt)
                {
                    default:
                    case "txt":
                        txt = new TextBox();
                        txt.ID = "txtColumna_" + Column.ColumnName;
                        cell.Controls.Add(txt);
                        break;

                    case "ddl":
                        ddl = new DropDownList();
                        ddl.ID = "ddlColumna_" + Column.ColumnName;
                        cell.Controls.Add(ddl);
                        break;

                    case "btn":
                        txt = new TextBox();
                        txt.ID = "txtColumna_" + Column.ColumnName;
                        cell.Controls.Add(txt);
                        txt.AutoPostBack = true;
                        break;
                }


                //Obtener el valor del registro que se encuentra en la tabla
                tipod = Column.GetType().ToString();

                // index follows the column loop, so ItemArray[index] is the current column's
                // value; DBNull values become an empty string.
                if (CargarDatosDesdeDataset)
                    if (iReg != -1)
                        txt.Text = dr.ItemArray[index].ToString();
                
                        
                
                index++;
            };
        }


        #region Web Form Designer generated code
        /// <summary>
        /// InitializeComponent wires the button, Load and Init handlers before base.OnInit raises
        /// Init, so TablaMaestraUC_Init sets up the data before Page_Load runs.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }
        private void InitializeComponent()
        {
            this.btnAnterior.Click += new System.EventHandler(this.btnAnterior_Click);
            this.btnSiguiente.Click += new System.EventHandler(this.btnSiguiente_Click);
            this.btnEliminar.Click += new System.EventHandler(this.btnEliminar_Click);
            this.btnNuevo.Click += new System.EventHandler(this.btnNuevo_Click);
            this.btnGuardar.Click += new System.EventHandler(this.btnGuardar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.TablaMaestraUC_Init);

        }
        #endregion

        /// <summary>
        /// Requires Session["TablaMaestra"] to hold a DataSet with at least one table; the lines
        /// below are not inside a try block.
        /// </summary>
        private void TablaMaestraUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)Session["Certificado"]);
            
            
            bdTablaMaestra = new TablaMaestraBD(Motor);
            bdTablaMaestra.dsMaestra = (DataSet)Session["TablaMaestra"];
            bdTablaMaestra.sTabla = bdTablaMaestra.dsMaestra.Tables[0].TableName;


            lblTabla.Text = bdTablaMaestra.sTabla;

            // The empty filter and sort keep the table's own row order, so a row added by btnNuevo
            // is last; CurrentRows leaves out deleted rows.
            dvDatos = new DataView(bdTablaMaestra.dsMaestra.Tables[0], "", "", DataViewRowState.CurrentRows);
        }

        /// <summary>
        /// Clears the editor rows and any earlier error message before CargarColumnas builds them
        /// again.
        /// </summary>
        private void Reiniciar()
        {
            tbColumnas.Rows.Clear();
            lblMensaje.Text = "";

        }

        /// <summary>
        /// presiona el boton anterior
        /// </summary>
        /// <param name="sender">El objeto que genera el evento</param>
        /// <param name="e">Argumentos de evento</param>
        private void btnAnterior_Click(object sender, System.EventArgs e)
        {
            int iReg = 0;

            try
            {
                // The shown values are saved into the current row before the record number
                // changes, so edits are kept when moving.
                GuardarActual();

                iReg = int.Parse(txtReg.Text);
                // Steps back one record and wraps from the first to the last: "1" becomes 0 and
                // then the row count, e.g. 5. With no rows it stays 0.
                if (iReg > 0)
                    iReg = iReg - 1;

                //Al inicio ir al ultimo registro
                if (iReg == 0)
                    if (dvDatos.Count > 0)
                        iReg = dvDatos.Count;
                txtReg.Text = iReg.ToString();

                CargarColumnas(true);
                
            }
            catch(Exception ex)
            {
                lblMensaje.Text = ex.Message;
            }
        }



        private void btnNuevo_Click(object sender, EventArgs e)
        {
            try
            {
                GuardarActual();

                //Agregar un registro
                DataRow drnuevo = bdTablaMaestra.dsMaestra.Tables[0].NewRow();
                // The new row is added at the end of the table, so it is the last row of the view;
                // with 4 rows, txtReg becomes "5".
                bdTablaMaestra.dsMaestra.Tables[0].Rows.Add(drnuevo);
                
                //Presentarlo
                txtReg.Text = dvDatos.Count.ToString();
                // The DataSet with the added row goes back into the session.
                Session["TablaMaestra"] = bdTablaMaestra.dsMaestra;

                CargarColumnas(true);




            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensaje.Text = ex.Message;
            }
        }



        private void btnSiguiente_Click(object sender, System.EventArgs e)
        {
            int iReg = 0;

            try
            {
                GuardarActual();

                iReg = int.Parse(txtReg.Text);
                // Steps forward one record and wraps past the last to the first: with 5 rows, "5"
                // becomes 6 and then 1. A value of 0 stays 0.
                if (iReg > 0)
                    iReg = iReg + 1;

                //Al final vovler al primer registro
                if (iReg > dvDatos.Count)
                    if (dvDatos.Count > 0)
                        iReg = 1;
                txtReg.Text = iReg.ToString();

                CargarColumnas(true);
                
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensaje.Text = ex.Message;
            }
        }


        /// <summary>
        /// Elimina el registro actual
        /// </summary>
        /// <param name="sender">El objeto que genera el evento</param>
        /// <param name="e">Argumentos del evento</param>
        private void btnEliminar_Click(object sender, System.EventArgs e)
        {
            int iReg = 0;

            try
            {
                // This handler does not call GuardarActual, so unsaved edits to the shown record
                // are not kept. iReg is the zero-based position of the record to delete; -1 means
                // none is shown.
                iReg = (int.Parse(txtReg.Text) -1);
                if(iReg != -1)
                {
                    // Delete removes a row that was only added and marks any other row as deleted;
                    // either way the row leaves the view and its Count drops by one.
                    dvDatos[iReg].Row.Delete();
                    Session["TablaMaestra"] = bdTablaMaestra.dsMaestra;
                    
                    //Si era el primero volver al primer registro
                    if (iReg == 0)
                    {
                        // After the first record is deleted, the form shows the new first record,
                        // or 0 if no rows are left.
                        iReg = 0;
                        if (dvDatos.Count > 0)
                            iReg = 1;
                    }
                    // In other cases the zero-based index of the deleted row, read as a 1-based
                    // number, selects the record before it: deleting record 3 shows record 2.
                    txtReg.Text = iReg.ToString();
                }
                    
                CargarColumnas(true);
                
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensaje.Text = ex.Message;
            }
        }

        /// <summary>
        /// Copies the text box values back into the row selected by txtReg. It depends on
        /// tbColumnas having been built by CargarColumnas, so the n-th txtColumna box in table
        /// order belongs to the n-th column.
        /// </summary>
        private void GuardarActual()
        {
            int iReg = 0;
            int index = 0;
            int iCntCol = bdTablaMaestra.dsMaestra.Tables[0].Columns.Count;

            iReg = (int.Parse(txtReg.Text) - 1);
            if (iReg != -1)
            {
                string sTipo;
                string sPropiedad;
                TextBox txt;
                DataRow dr;
                object[] valores = new object[iCntCol];
                
                dr = dvDatos[iReg].Row;

                // Walks the controls of every cell in table order. The values are written to the
                // row after the loop in one ItemArray assignment, which converts each string to
                // its column type; a failed conversion throws to the calling handler, which shows
                // the message.
                foreach (TableRow rc in tbColumnas.Rows)
                {
                    foreach (TableCell c in rc.Cells)
                    {
                        foreach (Control ctr in c.Controls)
                        {
                            // Split('_')[0] is the text before the first underscore, "txtColumna"
                            // for the editors, so other controls are skipped.
                            sTipo = ctr.ID.Split('_')[0];
                            
                            //Si es una columna obtenemos el valor
                            if (sTipo == "txtColumna")
                            {
                                sPropiedad = ctr.ID.Split('_')[1];
                                txt = (TextBox)ctr;
                                // An empty box becomes DBNull for a non-string column, such as an
                                // empty integer column, because an empty string would not convert;
                                // string columns keep "".
                                if (txt.Text.Length == 0 && dr.Table.Columns[index].DataType != typeof(string))
                                    valores[index] = DBNull.Value;
                                else
                                    valores[index] = txt.Text;
                                index++;
                            }
                        }
                    }
                }

                //Actualizamos el dataset
                dr.ItemArray = valores;
                // The updated DataSet goes back into the session.
                Session["TablaMaestra"] = bdTablaMaestra.dsMaestra;
            }            
        }



        /// <summary>
        /// Presiona el boton guardar
        /// </summary>
        /// <param name="sender">El objeto que genera el evento</param>
        /// <param name="e">Argumentos de evento</param>
        private void btnGuardar_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Edits are copied into the row first so that Guardar sees them. AcceptChanges
                // runs only if Guardar does not throw; it marks all rows unchanged and removes
                // deleted ones from the table.
                GuardarActual();
                bdTablaMaestra.Guardar();
                bdTablaMaestra.dsMaestra.AcceptChanges();
                


            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensaje.Text = ex.Message;
            }

        }

    }
}
