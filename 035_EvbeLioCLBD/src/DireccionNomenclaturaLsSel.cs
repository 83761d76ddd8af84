/*
 * Configures the LsSel base for DireccionNomenclatura_TH with its CodNomenclatura and Nomenclatura
 * columns and the caller's condition, then stores the AgregarSeleccionar flag on the base.
 */
using System.Data.SqlClient;
using EVROLIN.HG.Comun;

namespace EvbeLio.CL.BD
{
    public class DireccionNomenclaturaLsSel : EVROLIN.HG.BD.LsSel
    {
        public DireccionNomenclaturaLsSel(EVROLIN.HG.BD.Motor MotorBD, bool AgregarSeleccionar, string sCondicion)
           : base(MotorBD, "DireccionNomenclatura_TH", "CodNomenclatura", "Nomenclatura", sCondicion, "Nomenclatura", false)
        {


            this.AgregarSeleccionar = AgregarSeleccionar;
        }
    }
} 
