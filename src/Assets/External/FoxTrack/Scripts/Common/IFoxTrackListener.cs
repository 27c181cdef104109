using UnityEngine;

namespace Galtavex.Common
{
    /// <summary>
    /// 再生位置通知クラス
    /// </summary>
    public interface IFoxTrackListener
    {
        //音源の取得が完了した場合に通知
        void LoadTrackComplete();
    }
}
