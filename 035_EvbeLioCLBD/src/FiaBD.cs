/*
 * Holds the shared state for one part of a partial data-access class derived from BaseBD: a
 * connection, a typed dataset, a keyed table of values and one IDbCommand field per select,
 * insert, update or delete, which every part of the class can reach. The symbol defined above
 * applies only to this source file.
 */
#define Trace
using System.Collections;
using System.Data;
using System.Diagnostics;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.CL.BD
{
    public partial class FiaBD : BaseBD
    {
        /// <summary>
        /// Public and untyped, so any caller can store or read values by key; reads return object
        /// and need casts.
        /// </summary>
        public Hashtable Datos = new Hashtable();
        private IDbConnection cnBD;
        public FiaDs dsFia = new FiaDs();
        private IDbCommand dcSelFia;
        private IDbCommand dcSelAfiModo;
        private IDbCommand dcSelTarArp;
        private IDbCommand dcInsFiaDet;
        private IDbCommand dcSelFondoEmp, dcSelFondoEmpDoc;
        private IDbCommand dcInsFia;
        private IDbCommand dcUpdFia;
        private IDbCommand dcUpFiaEstado;
        private IDbCommand dcSelVinc;
        private IDbCommand dcSelFiaDet;
        private IDbCommand dcDelFiaEnca, dcDelFiaDet;
        private IDbCommand dcDelFiaAfp, dcDelFiaEps, dcDelFiaArp, dcDelFiaCcf, dcDelFiaEsap, dcDelFiaIcbf, dcDelFiaMen, dcDelFiaSena, dcDelFiaTotal;
        private IDbCommand dcDelFiaBeneficiarioUPC;
        private IDbCommand dcDelFia;
        private IDbCommand dcInsAfp, dcInsEps, dcInsArp, dcInsCcF, dcInsEsap, dcInsIcbf, dcInsMen, dcInsSena, dcInsTotal;
        private IDbCommand dcSelProLiq;
        private IDbCommand dcSelFxEmp, dcSelFxEmpDoc;
        private IDbCommand dcSelFechaAux;
        private IDbCommand dcSelParCiudad;
        private IDbCommand dcSelNovRet, dcSelNovRetN, dcSelNovRetPension, dcSelEstados, dcSelCuentaArp, dcSelNivelContra, dcSelNovVct;
        private IDbCommand dcInsFiaBeneficiarioUPC;
        private IDbCommand dcUpdEstadoFia;
        private IDbCommand dcUpdEstadoFiaDet;
        private IDbCommand dcUpdEstadoFiaSF;
        /// <summary>
        /// Kept at instance level, so its rows persist between calls on the same instance.
        /// </summary>
        private DataTable dtBeneficiariosEmpleado;
    }
}
