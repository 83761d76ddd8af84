using System;
using EVROLIN.HG.BD;
using EvbeLio.PE.Modelo;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Clase ListaSeleccionComun desde Interfaz hasta SP
    /// </summary>
    public class SucursalLsSel : LsSel
    {
        /// <summary>
        /// Pick list of branches from Sucursal_TPP, coded by CodSucursal.
        /// </summary>
        public SucursalLsSel(Motor MotorBD, Boolean AgregarItemTodo)
            : base(MotorBD, "Sucursal_TPP", "CodSucursal", "Sucursal", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }

    /// <summary>
    /// Clase SucursalLsSelEsqFrecSuc desde Interfaz hasta SP, Segun el esquema que retorne la condicion
    /// </summary>
    public class SucursalLsSelEsqFrecSuc : LsSel
    {
        /// <summary>
        /// Condicion goes inside IN (...) and must be a non-empty comma list of branch codes.
        /// </summary>
        public SucursalLsSelEsqFrecSuc(Motor MotorBD, Boolean AgregarItemTodo, string Condicion)
            : base(MotorBD, "Sucursal_TPP", "CodSucursal", "Sucursal", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
            this.Condicion = "CodSucursal in (" + Condicion + ")";
        }
    }
}
