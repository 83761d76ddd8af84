using System;

namespace EvbeLio.CL.Proceso
{
    /// <summary>
    /// Holds fixed option lists for report filters. Each accessor returns the entry at a position,
    /// so that position is the value callers store and pass back.
    /// </summary>
    public class CargarListas
    {
        # region Arreglos
        private String[] ArregloTablas;
        private String[] ArregloOperadores;
        #region valexpressiones
        private String[] ArregloOperadorParam;
        private String[] ArregloValor;
        #endregion
        #endregion

        public CargarListas()
        {
            #region valexpressiones
            //Se ingresan los datos del arreglo de valexpresion donde
            ArregloValor = new String[7];
            // Each label's numeric prefix is its index plus one; for example, index 3 is "04.
            // Valor Numerico". Keep the two in step when inserting entries.
            ArregloValor[0] = "01. Codigo Empleado";
            ArregloValor[1] = "02. Valor Concepto";
            ArregloValor[2] = "03. Valor Variable";
            ArregloValor[3] = "04. Valor Numerico";
            ArregloValor[4] = "05. Valor Caracter";
            ArregloValor[5] = "06. Valor Fecha";
            ArregloValor[6] = "07. Numero Vinculacion";
            #endregion
            #region llenar de operadores variable
            //LLenar el arreglo de operador de acuerdo al numero de registros que tiene y el valor que se le asigna a cada campo= operador
            ArregloOperadorParam = new String[10];
            // Indexes 0 to 9 map to these operators in this order. "Is Null" and "Is Not Null" (8
            // and 9) take no comparison value.
            ArregloOperadorParam[0] = "=";
            ArregloOperadorParam[1] = ">";
            ArregloOperadorParam[2] = "<";
            ArregloOperadorParam[3] = ">=";
            ArregloOperadorParam[4] = "<=";
            ArregloOperadorParam[5] = "<>";
            ArregloOperadorParam[6] = "Like";
            ArregloOperadorParam[7] = "in";
            ArregloOperadorParam[8] = "Is Null";
            ArregloOperadorParam[9] = "Is Not Null";
            #endregion
            #region Operadores
            //Llenar el arreglo de operadores de acuerdo al numero de registros que tiene y el valor que se le asigna a cada campo= operador
            ArregloOperadores = new String[6];
            // Index 0 uses the field as it is, while 1 to 5 apply an aggregate function.
            ArregloOperadores[0] = "Valor";
            ArregloOperadores[1] = "Count";
            ArregloOperadores[2] = "Sum";
            ArregloOperadores[3] = "Min";
            ArregloOperadores[4] = "Max";
            ArregloOperadores[5] = "Avg";
            #endregion
            #region Tablas
            //Llenar el arreglo de tablas de acuerdo al numero de registros que tiene y el valor que se le asigna a cada campo= operador
            ArregloTablas = new String[5];
            // Table names are returned exactly as written, and reordering changes which table an
            // existing index selects.
            ArregloTablas[0] = "Empleado_TPP";
            ArregloTablas[1] = "Cargo_TPP";
            ArregloTablas[2] = "Vinculacion_TPP";
            ArregloTablas[3] = "VinculacionDet_TPP";
            ArregloTablas[4] = "VacacionesDerecho_TCL";
            #endregion
        }

        #region Sacar tablas
        /// <summary>
        /// Operador que devuelve las tablas según el arreglo creado
        /// </summary>
        /// <param name="i">numeroPosicion del arreglo</param>
        /// <returns>devuelve la tabla que deberia estar en la posicion del arreglo</returns>
        public String Tablas(int i)
        {
            // Valid i is 0 to 4; any other value throws IndexOutOfRangeException.
            return ArregloTablas[i];
        }
        #endregion
        #region sacar operadores
        /// <summary>
        /// Operador que devuelve los operadores segun el arreglo creado
        /// </summary>
        /// <param name="i">numero posición del arreglo</param>
        /// <returns>Devuelve el operador que deberia esta en la posición i del arreglo</returns>
        public String Operadores(int i)
        {
            // Valid i is 0 to 5; any other value throws IndexOutOfRangeException.
            return ArregloOperadores[i];
        }
        #endregion
        #region Valores parametros
        /// <summary>
        /// Operador que devuelve los operadores de la variable
        /// </summary>
        /// <param name="i">Numero de posicion del arreglo</param>
        /// <returns>Devuelve el operador que se encuenta en esa posición del arreglo</returns>
        public String OperadorParam(int i)
        {
            // Valid i is 0 to 9; any other value throws IndexOutOfRangeException.
            return ArregloOperadorParam[i];
        }
        /// <summary>
        /// Operador que devuelve el valor de la variable
        /// </summary>
        /// <param name="i">Numero de la posicion del arreglo</param>
        /// <returns>Devuelve el valor que se encuentra en la posicion del arreglo</returns>
        public String Valor(int i)
        {
            // Valid i is 0 to 6; any other value throws IndexOutOfRangeException.
            return ArregloValor[i];
        }
        #endregion
    }
}
