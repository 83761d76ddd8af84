/*
 * Builds lookup lists of code/description pairs from database tables, for binding to selection
 * controls. LsSel stores a table, two column expressions, an optional filter and an optional sort,
 * and CargarDatos turns them into a SELECT that Motor runs into a shared DataTable. After loading,
 * it can insert placeholder rows at the top. The derived classes only fix the table and columns
 * for one list. All of them except ModuloLsSel wait for the caller to run CargarDatos.
 */
using System;
using System.Data;
using System.Linq;

namespace EVROLIN.HG.BD
{
    public class LsSel : BaseBD
    {
        #region Atributos

        /// <summary>
        /// Holds the loaded rows and any placeholder rows; DataSource returns this same instance.
        /// </summary>
        private DataTable dtDatos = new DataTable(@"ListaSel");

        private IDbCommand dcSelLista;
        private IDbConnection cnBD;

        private string sCodigo;
        private string sDescripcion; 
        /// <summary>
        /// Starts empty so that CargarDatos rejects an instance whose table was never set.
        /// </summary>
        private string sTabla = ""; 
        private string sCondicion;
        private string sColsOrden;
        private bool bAgregarItemTodo;
        private bool bAgregarItemNinguno;
        private bool bAgregarSeleccionar;
        private bool bAgregarVacio;

        #endregion 
        
        /// <summary>
        /// When true and no sort columns are given, the query is sorted by its second column, the
        /// description.
        /// </summary>
        public bool OrdenPorDefecto = true; // por defecto siempre ordenar

	    #region Constructores

        public LsSel(Motor MotorBD, string Tabla, string Codigo,  string Descripcion, string Condicion, string ColsOrden, bool AgregarItemTodo): base(MotorBD)
        {
            // Only this constructor adds the two columns up front, with Codigo typed as string.
            dtDatos.Columns.Add("Codigo",typeof(string));
            dtDatos.Columns.Add("Descripcion");
            sTabla=Tabla;
            sCodigo = Codigo;
            sDescripcion = Descripcion;
            sCondicion = Condicion;
            sColsOrden = ColsOrden;
            bAgregarItemTodo = AgregarItemTodo;
        }

        /// <summary>
        /// Leaves the table empty, so Configurar must be called before CargarDatos.
        /// </summary>
        public LsSel(Motor MotorBD) 
             : base(MotorBD)
        {
        }

        /// <summary>
        /// Clears the filter and sort, so the query gets no Where clause and takes the default
        /// sort.
        /// </summary>
        public LsSel(Motor MotorBD, string Tabla, string Codigo, string Descripcion, bool ItemNinguno=false)
        : base(MotorBD)
        {
            sTabla = Tabla;
            sCodigo = Codigo;
            sDescripcion = Descripcion;
            sCondicion = "";
            sColsOrden = "";
            bAgregarItemTodo = false;
            bAgregarItemNinguno = ItemNinguno;
        }
        #endregion 

        public void Configurar(string Tabla, string Codigo, string Descripcion, string Condicion, string ColsOrden)
        {
            sTabla = Tabla;
            sCodigo = Codigo;
            sDescripcion = Descripcion;
            sCondicion = Condicion;
            sColsOrden = ColsOrden;
        }
        public string CargarDatos()
        {
            return CargarDatos(false);
        }
        /// <summary>
        /// Returns the generated SQL text. EsFiltro is passed through unchanged to
        /// Motor.CargarDatos.
        /// </summary>
        public string CargarDatos(bool EsFiltro)
        {
            if (sTabla == "") throw new SystemException("Datos no configurados en clase LsSel");

            using (cnBD = Motor.CrearConnection()) 
            using (dcSelLista = Motor.CrearCommand(cnBD))
            {
                // Aliases the two expressions as Codigo and Descripcion, which match
                // DataValueField and DataTextField. For example, table T, code C and description D
                // give "Select C Codigo,D Descripcion from T".
                dcSelLista.CommandText = "Select " + sCodigo + " Codigo," + sDescripcion + " Descripcion from "+ sTabla ;
                if (sCondicion != "") dcSelLista.CommandText = dcSelLista.CommandText + " Where " + sCondicion;

                // Sort columns take precedence over the default sort. If neither is set, the query
                // has no Order by.
                if(sColsOrden != "") 
                    dcSelLista.CommandText = dcSelLista.CommandText + " Order by " + sColsOrden;
                else if( OrdenPorDefecto )// si no se definieron el orden ordena por la columna seleccionada: se adiciona por req1239
                     dcSelLista.CommandText = dcSelLista.CommandText + " Order by 2  ";
                
                Motor.CargarDatos(dtDatos, dcSelLista,EsFiltro);
                if(bAgregarItemNinguno)        AgregarItem(DBNull.Value, "(ninguno)", 0);
                if (bAgregarItemTodo)          AgregarItem(DBNull.Value, "(todo)", 0);
                if (bAgregarSeleccionar)       AgregarItem(DBNull.Value, "(seleccionar)", 0);
                if(bAgregarVacio )             AgregarItem(DBNull.Value, "",0);
                
                
            }
            return dcSelLista.CommandText;
      }

        /// <summary>
        /// Inserts a row at index Posicion instead of appending it. Callers can use this to add
        /// their own entries after loading.
        /// </summary>
        public void AgregarItem(object Codigo,string Descripcion,int Posicion)
        {
            DataRow row = dtDatos.NewRow();
            row["Codigo"]       = Codigo;
            row["Descripcion"]  = Descripcion;
            dtDatos.Rows.InsertAt(row, Posicion);
        }        

        #region Propiedades

        public string Condicion
        {
            get {return sCondicion;}
            set { sCondicion = value; }
        }
        public string ColsOrden
        {
            get { return sColsOrden; }
            set { sColsOrden = value; }
        }
        public bool AgregarItemTodo
        {
            get { return bAgregarItemTodo; }
            set { bAgregarItemTodo = value; }
        }
        public bool AgregarItemNinguno
        {
            get {return bAgregarItemNinguno;}
            set { bAgregarItemNinguno = value; }
        }
        public bool AgregarSeleccionar
        {
            get {return bAgregarSeleccionar; }
            set { bAgregarSeleccionar = value; }
        }

        public bool AgregarVacio
        {
            get { return bAgregarVacio; }
            set { bAgregarVacio = value; }
        }

        public DataTable DataSource
        {
            get { return dtDatos; }
        }
        public string DataTextField
        {
            get { return "Descripcion"; }
        }
        public string DataValueField
        {
            get { return "Codigo"; }
        }
        #endregion

    }

    /// <summary>
    /// Loads at once when constructed, showing only rows with Activo='S', sorted by Modulo.
    /// </summary>
    public class ModuloLsSel : LsSel
    {
        public ModuloLsSel(Motor Motor, bool CargarItemTodo)
            : base(Motor, "Modulo_TH", "CodModulo", "Modulo", "Activo='S'", "Modulo", CargarItemTodo)
        {
            CargarDatos();
        }
    }

    public class ParametroTipoLsSel : LsSel
    {
        public ParametroTipoLsSel(Motor MotorBD,bool AgregarItemTodo) 
            :base(MotorBD, "ParametroTipo_TH", "CodParametroTipo", "CodParametroTipo")
        {
            // Uses the property because the constructor it calls does not take this flag.
            this.AgregarItemTodo=AgregarItemTodo;// se ahce asi por el tamaño de los valores del codigo
        }
    }

    public class MedidasTiempoLsSel : LsSel
    {
        public MedidasTiempoLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "MedidaTiempo_TH", "CodMedidaTiempo", "MedidaTiempo")
        {
            this.AgregarItemTodo = AgregarItemTodo;// se ahce asi por el tamaño de los valores del codigo
        }
    }

    public class AlertaNivelLsSel : LsSel
    {
        public AlertaNivelLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "AlertaNivel_TH", "CodAlertaNivel", "ClaseEstilo")
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }

    public class GrupoEnsambladoDetLsSel: LsSel
    {
        /// <summary>
        /// The code is a single expression built with the engine's SQL helpers, joining
        /// CodProcesoGrupo, an underscore literal and Item.
        /// </summary>
        public GrupoEnsambladoDetLsSel(Motor Motor, bool AgregarItemTodo, string CodProcesoGrupo) 
            : base(Motor, "ProcesoGrupoEnsambladoDet_TH",
            "CodProcesoGrupo" + Motor.Sql.Concat() + Motor.Sql.Cadena("_") + Motor.Sql.Concat() + "Item", "Item")
        {
            this.AgregarItemTodo = AgregarItemTodo;
            // Set after the base constructor, which clears the filter. It limits the list to one
            // process group, and the value is passed through Motor.Sql.Cadena.
            Condicion = "CodProcesoGrupo=" + Motor.Sql.Cadena(CodProcesoGrupo);
        }
    }
    
    public class GrupoMedioPagoSel : LsSel
    {
        public GrupoMedioPagoSel(Motor Motor, bool AgregarItemTodo)
            : base(Motor, "MODOPAGO_TVT", "CODMODOPAGO", "DESCRIPCION")
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
