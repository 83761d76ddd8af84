/*
 * Holds the parameters of one run as public fields with no validation. The parameterless
 * constructor leaves the .NET defaults: null strings and object, zero integers, and false. The
 * full constructor copies each argument into the field of the same name.
 */
using EVROLIN.HG.Comun;
using System.Reflection.Emit;
using System.Resources;
using EVROLIN.HG.BD;
using System.Data.SqlClient;

namespace EvbeLio.CL.Proceso
{
    public class ParamFia
    {
        public string Periodo;
        public int Modo;
        public int GrupoEsquema;
        public int GrupoProcedencia;
        public int BaseGrupo;
        public string PeriodoProceso;
        public int CodTipoPlanilla;
        public object SecFormularioRef;
        public bool PlanillaAdicional;

        public ParamFia()
        {
        }

        /// <summary>
        /// SecFormularioRef is typed as object, so it can carry DBNull.Value or a boxed number as
        /// given.
        /// </summary>
        public ParamFia(string Periodo, int Modo, int GrupoEsquema, int GrupoProcedencia, int BaseGrupo, string PeriodoProceso,
                        int CodTipoPlanilla, object SecFormularioRef, bool PlanillaAdicional)
        {
            this.Periodo = Periodo;
            this.Modo = Modo;
            this.GrupoEsquema = GrupoEsquema;
            this.GrupoProcedencia = GrupoProcedencia;
            this.BaseGrupo = BaseGrupo;
            this.PeriodoProceso = PeriodoProceso;
            this.CodTipoPlanilla = CodTipoPlanilla;
            this.SecFormularioRef = SecFormularioRef;
            this.PlanillaAdicional = PlanillaAdicional;
        }
    }
}
