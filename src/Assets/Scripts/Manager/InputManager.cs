/*
 * Each frame it polls one pointer: mouse button 0 in the editor, or the first touch on a device.
 * It records whether the pointer is pressed, converts its screen position to world space with
 * SystemManager's main camera, and works out the world-space movement since the last frame. The
 * results are exposed through read-only properties.
 */
using System;
using UnityEngine;


/// <summary>
/// 入力管理クラスです.
/// </summary>
public class InputManager : SingletonBehaviourBase<InputManager>
{
    #region メソッド method.
    ///すでに用意された変数群
    /// touchCount　        現在触れている指の数
    /// touchPressureSupported 触っている圧力をサポートしているか
    /// isGyroAvailable     ジャイロを利用できるかチェック

    ///index＝Touch数0からカウント　Index = 0　[0]がfirst [1][2]とは順番でTouchが入る

    // Input.mousePosition	現在のマウスのスクリーン上の位置を返します。（読み取り専用）
    // Input.mouseScrollDelta	スクロールの変位 (読み取り専用)
    // Input.multiTouchEnabled	マルチタッチでのみ生成

    // touch.position タッチされたポジション
    // touch.fingerId　これが何本目で入れたか
    // touch.phase 接触フェーズに依存 Began(入れた瞬間)　Move　Station　End(離した瞬間)
    // touch.tapCount	指の最後のタップと最後のタップの間に触れた数
    // touch.deltaTime	前のフレームからの時間変化量
    // touch.deltaPosition　触れられた指の位置変化 //移動量


    //Input.touch 
    //Input.touchCount　指で触れている数　== Input.touches.Length
    //Input.touches　　指で触れている配列



    #region メンバ variable.
    // タッチ
    enum TouchMode
    {
        /// <summary>
        /// Drag modes; only OnPress changes the mode, and only between NONE and DRAG.
        /// </summary>
        NONE = 0,
        DRAG,       // ドラッグ(通常)
        DRAG_X,     // スクロール(横)
        DRAG_Y,     // スクロール(縦)
    }

    private TouchMode touchMode         = TouchMode.NONE;
    /// <summary>
    /// After CalcTouch this holds a world position while the pointer is pressed, and it keeps its
    /// last value after release.
    /// </summary>
    private Vector2 lastTouchPos        = Vector2.zero;
    private Vector2 touchDelta          = Vector2.zero;
    private int touchId                 = 0;
    private bool isTouchDown            = false;

    private Vector2 touchPos              = new Vector2(0, 0);
    private Vector2 oldPos                = new Vector2(0, 0);

    private Touch currentTouch;
    #endregion メンバ variable.


    #region プロパティ property.
    public Vector2 LastTouchPos
    {
        get
        {
            return lastTouchPos;
        }
        private set
        {
            lastTouchPos = value;
        }
    }
    public Vector2 TouchDelta
    {
        get
        {
            return touchDelta;
        }
        private set
        {
            touchDelta = value;
        }
    }
    public bool IsTouchDown
    {
        get
        {
            return isTouchDown;
        }
        private set
        {
            isTouchDown = value;
        }
    }
    #endregion プロパティ property.


    #region システム関連 system.
    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize()
    {
        InitInput();
    }

    /// <summary>
    /// 入力関連の初期化
    /// </summary>
    private void InitInput()
    {
        isTouchDown = false;
        touchMode  = TouchMode.NONE;
    }

    /// <summary>
    /// フレーム毎の処理
    /// </summary>
    private void Update()
    {
        // 入力状態を調べる
        CalcTouch();
    }
    #endregion システム関連 system.


    #region 入力関連 input.
    /// <summary>
    /// タッチ状態を更新
    /// </summary>
    private void CalcTouch()
    {
        bool wasTouchDown = isTouchDown;
        // Temporarily holds the previous frame's position, so the delta can be computed after
        // lastTouchPos is overwritten.
        touchDelta = lastTouchPos;
        
        if (Application.isEditor)
        {
            isTouchDown = Input.GetMouseButton( 0 );
            if (isTouchDown)
            {
                lastTouchPos.x = Input.mousePosition.x;
                lastTouchPos.y = Input.mousePosition.y;
            }
        }
        else
        {
            // たっち
            if( Input.touchCount > 0 )
            {
                // Only the first touch is read; any other fingers are ignored.
                currentTouch = Input.GetTouch(0);  //1本目の指の情報を取得する
                isTouchDown = true;
                lastTouchPos.x  = currentTouch.position.x;    //xの座標をposにいれる
                lastTouchPos.y  = currentTouch.position.y;
            }
            else
            {
                isTouchDown = false;
            }
        }


        #region ドラッグ関連 pressed.
        if( isTouchDown )
        {
            // The Vector2 becomes a Vector3 with z of 0 for the conversion, and the z of the
            // result is dropped on assignment back.
            lastTouchPos = SystemManager.Instance.MainCamera.ScreenToWorldPoint(lastTouchPos);

            // 触れ始めのフレームは移動なし
            touchDelta = wasTouchDown ? lastTouchPos - touchDelta : Vector2.zero;
        }
        else
        {
            touchDelta = Vector2.zero;
        }
        #endregion ドラッグ関連 pressed.
    }

    /// <summary>
    /// 入力
    /// </summary>
    private void OnPress(bool pressed)
    {
        // モード変更
        if( pressed )
        {
            // A press changes the mode only from NONE, so an existing scroll mode is kept; a
            // release always resets the mode and reports the last position.
            if ( touchMode == TouchMode.NONE )
            {
                touchMode = TouchMode.DRAG;
            }
        }
        else
        {
           touchMode = TouchMode.NONE;
           OnRelease(LastTouchPos);
        }
    }

    /// <summary>
    /// リリース
    /// </summary>
    private void OnRelease(Vector2 pos)
    {
    }

    /// <summary>
    /// カメラドラッグ
    /// </summary>
    private void OnDrag(Vector2 delta)
    {
    }
    #endregion 入力関連 input.

    #endregion メソッド method.
}
