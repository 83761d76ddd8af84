using System;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.GE.BD
{
    /// <summary>
    /// Lista de modalidades académicas (ModalidadAcademica_TPP) del tipo de estudio elegido, como la llena 055 AcademicaUC.
    /// </summary>
    public class ModalidadAcademicaSubConjuntoLsSel : LsSel
    {
        private readonly string sCodTipoEstudio;

        public ModalidadAcademicaSubConjuntoLsSel(Motor MotorBD, bool AgregarItemTodo, string CodTipoEstudio)
            : base(MotorBD, "ModalidadAcademica_TPP", "CodModalidadAcademica", "ModalidadAcademica", false)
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
                dcSel.CommandText = "Select CodModalidadAcademica Codigo, ModalidadAcademica Descripcion from ModalidadAcademica_TPP where CodTipoEstudio=" + Motor.CrearParam(dcSel, "CodTipoEstudio", sCodTipoEstudio) + " Order by 2";
                Motor.CargarDatos(DataSource, dcSel);
                if (AgregarItemTodo) AgregarItem(DBNull.Value, "(todo)", 0);
                return dcSel.CommandText;
            }
        }
    }
}
