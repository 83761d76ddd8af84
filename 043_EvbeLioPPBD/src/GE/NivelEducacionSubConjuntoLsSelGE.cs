using System;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.GE.BD
{
    /// <summary>
    /// Lista de niveles de educación (NivelEducacion_TPP) del tipo de estudio elegido, como la llena 055 AcademicaUC.
    /// </summary>
    public class NivelEducacionSubConjuntoLsSelGE : LsSel
    {
        private readonly string sCodTipoEstudio;

        public NivelEducacionSubConjuntoLsSelGE(Motor MotorBD, bool AgregarItemTodo, string CodTipoEstudio)
            : base(MotorBD, "NivelEducacion_TPP", "CodNivelEducacion", "NivelEducacion", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
            this.sCodTipoEstudio = CodTipoEstudio;
        }

        /// <summary>
        /// Carga las filas del tipo de estudio (valor como parámetro).
        /// </summary>
        public new string CargarDatos()
        {
            DataSource.Clear();
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "Select CodNivelEducacion Codigo, NivelEducacion Descripcion from NivelEducacion_TPP where CodTipoEstudio=" + Motor.CrearParam(dcSel, "CodTipoEstudio", sCodTipoEstudio) + " Order by 2";
                Motor.CargarDatos(DataSource, dcSel);
                if (AgregarItemTodo) AgregarItem(DBNull.Value, "(todo)", 0);
                return dcSel.CommandText;
            }
        }
    }
}
