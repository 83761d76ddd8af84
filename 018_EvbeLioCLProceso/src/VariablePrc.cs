using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using System;
using System.Data;

namespace EvbeLio.CL.Proceso
{    
	/// <summary>
	/// VariablePrc: proceso de acceso a datos de variable
	/// </summary>
	public class VariablePrc : BasePrc
    {
        #region contructor
        /// <summary>
        /// Clase constructor
        /// El constructor general para el objeto.  Construye un nuevo
        /// objeto con los valores pasados como parámetros.
        /// </summary>
        public VariablePrc(Motor MotorPrc)
            : base(MotorPrc)
        {
            // vacío
        } // Fin VariablePrc
        #endregion

        #region Metodos publicos

        /// <summary>
        /// CargarFiltro
        /// Seleccionar el primer registro de la tabla según codVariable y Variable
        /// </summary>
        /// <param name="CodVariable">El código de la variable.</param>
        /// <param name="Variable">Variable</param>
        public IDbCommand CargarFiltro(Object CodVariable, Object Variable)
        {
            //se inicializa Motor base de datos
            VariableBD _VariableBD = new VariableBD(Motor);
            //Se retorna el filtro
            return _VariableBD.CargarFiltro(CodVariable, Variable);
        } // Fin CargarFiltro

        #endregion
    } // Fin VariablePrc
} // Fin namespace
