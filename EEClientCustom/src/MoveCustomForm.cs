/*
 * Maps a numeric screen code to one of four employee forms, runs that form's StartForm, disposes
 * it, and returns the code it gives back as the next screen. The ref values nextid, copyFlg and
 * ecode are passed through, so the form can change them.
 */
using EELib;
using EEmpMng;

namespace EEClientCustom
{
    public class MoveCustomForm
    {
        /// <summary>
        /// カスタム遷移
        /// </summary>
        public bool MoveCustomFormStart(ref int NextFrm, string userName, string Auth,string ucode,
            EELib.Enviroment env, ref int nextid, ref bool copyFlg, ref string ecode)
        {
            bool ret = false;

            // Only codes 2110, 1000, 2200 and 2120 are handled. Any other code returns false and
            // leaves every ref argument unchanged.
            if (NextFrm == 2110)
            {
                EmpSetFrm empForm = new EmpSetFrm();
                NextFrm = empForm.StartForm(ucode, Auth, userName, env, NextFrm,ref nextid, ref copyFlg, ref ecode);
                empForm.Dispose();
                ret = true;
            }
            else if (NextFrm == 1000)
            {
                EEmpMng.EEmpMngFrm empMngForm = new EEmpMngFrm();
                NextFrm = empMngForm.StartForm(ucode, Auth, userName, env, NextFrm, ref nextid, ref copyFlg, ref ecode);
                empMngForm.Dispose();
                ret = true;
            }
            else if (NextFrm == 2200)
            {
                EEmpHistSetFrm hForm = new EEmpHistSetFrm();
                NextFrm = hForm.StartForm(ucode, Auth, userName, env, NextFrm, ref nextid, ref copyFlg, ref ecode);
                hForm.Dispose();
                ret = true;
                // Unlike the 2110 and 1000 branches, this one discards any id the form set, so
                // nextid is always 0 afterwards.
                nextid = 0;
            }
            else if (NextFrm == 2120)
            {
                EEmpExtSetFrm extForm = new EEmpExtSetFrm();
                NextFrm = extForm.StartForm(ucode, Auth, userName, env, NextFrm, ref nextid, ref copyFlg, ref ecode);
                extForm.Dispose();
                ret = true;
                nextid = 0;
            }

                // True means a form ran and NextFrm now holds the code that form returned.
                return ret;
        }
    }
}
