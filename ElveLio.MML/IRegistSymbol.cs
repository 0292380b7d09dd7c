/*
 * Macro implements this to add its name to Global.Macros during the second pass.
 */
namespace ElveLio.MML
{
    interface IRegistSymbol
    {
        /// <summary>
        /// シンボルを登録する
        /// </summary>
        void Pass2RegistSymbol(Pass2GlobalData global);
    }
}
