using System;
using System.Linq;
using EVROLIN.HG.BD;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// Lista de selección de los centros de costo
    /// </summary>
    public class CentroCostoLsSel : EVROLIN.HG.BD.LsSel
    {
        /// <summary>
        /// Constructor de la clase CentroCostoLsSel
        /// </summary>
        /// <param name="MotorBD">Contiene el Motor de Base de datos</param>
        public CentroCostoLsSel(Motor MotorBD, bool AgregarItemTodo)
            :
                base(MotorBD, "CentroCosto_TPP", "CodCentroCosto", "CentroCosto", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
        }
    }
    /// <summary>
    /// Selection list over Esquema_TCL, keyed by CodEsquema and showing Esquema.
    /// </summary>
    public class EsquemaLsSel : EVROLIN.HG.BD.LsSel
    {
        /// <summary>
        /// Constructor de la clase EsquemaLsSel
        /// </summary>
        /// <param name="MotorBD">Contiene el Motor de Base de datos</param>
        public EsquemaLsSel(Motor MotorBD, bool AgregarItemTodo)
            :
                base(MotorBD, "Esquema_TCL", "CodEsquema", "Esquema", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
        }
    }
    /// <summary>
    /// Selection list over Terceros_tcl, keyed by Codtercero and showing Tercero.
    /// </summary>
    public class tercerosLsSel : EVROLIN.HG.BD.LsSel
    {
        /// <summary>
        /// Constructor de la clase tercerosLsSel
        /// </summary>
        /// <param name="MotorBD">Contiene el Motor de Base de datos</param>
        public tercerosLsSel(Motor MotorBD, bool AgregarItemTodo)
            :
                base(MotorBD, "Terceros_tcl", "Codtercero", "Tercero", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
        }
    }
    public class SucursalLsSel : EVROLIN.HG.BD.LsSel
    {
        /// <summary>
        /// Constructor de la clase SucursalLsSel
        /// </summary>
        /// <param name="MotorBD">Contiene el Motor de Base de datos</param>
        public SucursalLsSel(Motor MotorBD, bool AgregarItemTodo)
            :
                base(MotorBD, "Sucursal_TPP", "CodSucursal", "Sucursal", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
        }
    }
    public class EstadoPensionadoLsSel : EVROLIN.HG.BD.LsSel
    {
        /// <summary>
        /// Constructor de la clase EstadoPensionadoLsSel
        /// </summary>
        /// <param name="MotorBD">Contiene el Motor de Base de datos</param>
        public EstadoPensionadoLsSel(Motor MotorBD, bool AgregarItemTodo)
            :
                base(MotorBD, "ESTADOPENSIONADO_TPP","CODESTADOPENSIONADO", "ESTADOPENSIONADO", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
        }
    }
    public class ProcesoLiquidacionLsSel : EVROLIN.HG.BD.LsSel
    {
        /// <summary>
        /// Constructor de la clase ProcesoLiquidacionLsSel
        /// </summary>
        /// <param name="MotorBD">Contiene el Motor de Base de datos</param>
        public ProcesoLiquidacionLsSel(Motor MotorBD, bool AgregarItemTodo, string Estado, bool IncluyeProcesoHistorico, bool AgregarItemSeleccionar)
            : base(MotorBD, "ProcesoLiquidacion_TCL Pl", "CodNomina", "Nomina", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
            AgregarSeleccionar = AgregarItemSeleccionar;

            // An empty Estado skips the state filter, but null does not: it becomes Estado=''.
            // Quotes are doubled, so "A'B" yields Estado='A''B'.
            if (Estado != "")
                Condicion = "Estado='" + (Estado ?? "").Replace("'", "''") + "'";

            // The subquery correlates on the alias Pl given in the table name. False keeps only
            // payrolls without a manual process (EsManual='S'), and true keeps only those with
            // one. " and" is added only when an Estado condition already exists.
            if (!IncluyeProcesoHistorico)
            {
                Condicion += (string.IsNullOrEmpty(Condicion) ? "" : " and") + " not exists(Select * from  ProcesoLiquidacionDet_TCL PLD ,Proceso_TCL P Where Pl.CodNomina=PLD.CodNomina and PlD.CodProceso=P.CodProceso and P.EsManual='S')";
            }
            else
            {
                Condicion += (string.IsNullOrEmpty(Condicion) ? "" : " and") + "  exists(Select * from  ProcesoLiquidacionDet_TCL PLD ,Proceso_TCL P Where Pl.CodNomina=PLD.CodNomina and PlD.CodProceso=P.CodProceso and P.EsManual='S')";
            }
        }
    }

    public class ProcesoLiquidacionDetLsSel : EVROLIN.HG.BD.LsSel
    {
        /// <summary>
        /// Constructor de la clase ProcesoLiquidacionDetLsSel
        /// </summary>
        /// <param name="MotorBD">Contiene el Motor de Base de datos</param>
        public ProcesoLiquidacionDetLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "ProcesoLiquidacionDet_VICL", "CodProcesoLiquidacionDet", "ProcesoLiquidacionDet", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;   
        }

        string sCodNomina;
        public string CodNomina
        {
            get { return sCodNomina; }
            set 
            {
                sCodNomina = value;
                // Setting CodNomina replaces the whole Condicion rather than adding to it; null
                // gives CodNomina=''.
                Condicion = "CodNomina='" + (sCodNomina ?? "").Replace("'", "''") + "'";
            
            }
        }        

    }

}
