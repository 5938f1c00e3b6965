/*
 * Gathers stateless static helpers: coroutines that fade a CanvasGroup or UIPanel, count time,
 * wait frames, wait for character loading, camera fades, an Animator state or a maid's motion, and
 * then call a callback; easing and curve maths; XZ-plane vector helpers; CSV readers over the game
 * file system; debug axis drawing; and binary save and load through caller-supplied writer and
 * reader callbacks. Each coroutine advances one step per yield, which a Unity coroutine runs once
 * per frame, and the timed ones add scaled Time.deltaTime. The fade coroutines use SinRate01 for
 * their non-linear curve, and Catmul builds tangents for each segment and hands them to Hermite.
 * The three CSV readers share the same extension and existence handling and differ only in how far
 * they iterate before calling back.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// EvretecUtility クラス
/// ユーティリティ関数を集めたもの
/// </summary>
    public static class EvretecUtility
    {
        /// <summary>
        /// 徐々にフェードさせるコルーチン
        /// </summary>
        public static IEnumerator FadeCoroutine(CanvasGroup canvas,bool is_fadeout,float fade_time = 0.5f, Action end_action = null,bool auto_setting = true , bool is_linear = true)
        {
            // Alpha is set before timer grows, so the first frame shows the start value: 0 for a
            // linear fade in and 1 for a fade out.
            float timer = 0;
            //処理を自動的に初期化する
            if (auto_setting)
            {
                // A fade out on an inactive object ends at once without calling end_action.
                // Otherwise interactable is cleared first, so input stops for the whole fade.
                if (is_fadeout)
                {
                    if (!canvas.gameObject.activeSelf)
                        yield break;
                    canvas.interactable = false;
                }
                else
                {
                    //フェードが完了していたらスキップ
                    if (!canvas.gameObject.activeSelf)
                        canvas.gameObject.SetActive(true);
                    else
                    {
                        // A fade in on an object that is already active, interactable and above
                        // 0.9 alpha ends at once, and end_action is not called.
                        if (canvas.interactable && canvas.alpha > 0.9f)
                            yield break;
                    }
                }
            }

            //フェードイン
            while (true)
            {
                //リニアの値か、sin波の値のどちらか
                if (is_linear)
                    canvas.alpha = is_fadeout ? 1f - Mathf.Clamp01(timer / fade_time) : Mathf.Clamp01(timer / fade_time);
                else
                    canvas.alpha = SinRate01(timer, fade_time,is_fadeout);

                //制限時間を越えるまで
                if (timer > fade_time)
                {
                    //終端
                    if (end_action != null)
                        end_action();
                    //処理を自動的に初期化する
                    if (auto_setting)
                    {
                        // end_action runs before these settings, so during a fade in it still sees
                        // interactable false, and during a fade out it sees the object still
                        // active.
                        if (!is_fadeout)
                        {
                            canvas.interactable = true;
                        }
                        else
                        {
                            canvas.gameObject.SetActive(false);
                        }
                    }
                    // The loop ends only after a frame where timer exceeds fade_time, so the last
                    // alpha is the clamped end value. With fade_time 0.5 and 0.2 s frames, timer
                    // goes 0, 0.2, 0.4, 0.6, and a linear fade in sets alpha 0, 0.4, 0.8, 1 before
                    // finishing.
                    break;
                }
                // Uses scaled time, so the fade never completes while timeScale is 0.
                timer += Time.deltaTime;
                yield return null;
            }
        }

        /// <summary>
        /// 徐々にフェードさせるコルーチン UIPanel用
        /// </summary>
        public static IEnumerator FadeCoroutine(UIPanel ui_panel, bool is_fadeout, float fade_time = 0.5f, Action end_action = null, bool auto_setting = true , bool is_linear = true)
        {
            // This variant has no interactable handling and no skip for a panel that is already
            // shown.
            float timer = 0;
            //処理を自動的に初期化する
            if (auto_setting)
            {
                if (is_fadeout)
                {
                    if (!ui_panel.gameObject.activeSelf)
                        yield break;
                }
                else
                {
                    // A fade in always activates the panel and restarts from the start value, so a
                    // visible panel on a linear fade in drops to alpha 0 on its first frame.
                    ui_panel.gameObject.SetActive(true);
                }
            }

            //フェードイン
            while (true)
            {
                //リニアの値か、sin波の値のどちらか
                if (is_linear)
                    ui_panel.alpha = is_fadeout ? 1f - Mathf.Clamp01(timer / fade_time) : Mathf.Clamp01(timer / fade_time);
                else
                    ui_panel.alpha = SinRate01(timer, fade_time,is_fadeout);

                // The end timing matches the CanvasGroup version: the clamped end alpha is set on
                // the frame where timer first passes fade_time.
                if (timer > fade_time)
                {
                    if (end_action != null)
                        end_action();
                    //処理を自動的に初期化する
                    if (auto_setting)
                    {
                        // Only a fade out changes the panel's state at the end, and end_action has
                        // already run before it is deactivated.
                        if (is_fadeout)
                        {
                            ui_panel.gameObject.SetActive(false);
                        }
                    }
                    break;
                }
                timer += Time.deltaTime;
                yield return null;
            }
        }

        /// <summary>
        /// Timerを管理してくれるコルーチン(コールバックに経過時間を返します。
        /// </summary>
        public static IEnumerator TimeCoroutine(float time_limit,Action<float> update_call,Action end_call = null)
        {
            // update_call gets 0 on the first frame and, on the last frame, a value above
            // time_limit before end_call runs. With time_limit 1 and 0.4 s frames it sees 0, 0.4,
            // 0.8 and 1.2, so a rate derived from it can exceed 1.
            float timer = 0;
            while (true)
            {
                if (update_call != null)
                    update_call(timer);

                if (timer > time_limit)
                {
                    if (end_call != null)
                        end_call();
                    break;
                }
                timer += Time.deltaTime;
                yield return null;
            }
        }

        /// <summary>
        /// 指定フレーム待機して終了
        /// </summary>
        public static IEnumerator FrameWait(int frame, Action end_call = null)
        {
            // Zero or negative frame counts call end_call at once, without yielding.
            for (int i = 0; i < frame; i++)
                yield return null;
            // With frame 2 the coroutine yields twice and calls end_call on its third step.
            if (end_call != null)
                end_call();
        }

        /// <summary>
        /// キャラの出力を待って、撮影可能にしてあげる
        /// </summary>
        public static IEnumerator CharaLoadWait(Action end_call)
        {
            // Polls the character manager once per frame. If it is not busy at the start, only the
            // extra frame below is waited.
            while (GameMain.Instance.CharacterMgr.IsBusy())
            {
                yield return null;
            }
            // Waits one extra frame after loading ends before calling end_call.
            yield return null;
            if (end_call != null)
                end_call();
        }

        /// <summary>
        /// fade_out and fade_in are the durations handed to the camera. fadeout_end and fadein_end
        /// run from inside the camera's own callbacks, so their timing follows the camera's fades.
        /// </summary>
        public static IEnumerator FadeCharaLoadWait(Action fadeout_end, Action load_end, Action fadein_end, float fade_out = 0f, float fade_in = 0.5f)
        {
            // Order: fade out, wait for the fade, wait for character loading, call load_end, then
            // fade in.
            GameMain.Instance.MainCamera.FadeOut(fade_out, false, delegate ()
            {
                // The callback parameters may be null, because each is checked inside its
                // delegate.
                if (fadeout_end != null)
                    fadeout_end();
            }
            , true);
            // One frame is yielded so that IsFadeProc reports the fade that was just started.
            yield return null;

            // Waits until the camera reports that no fade is in progress, and only then starts
            // polling the character manager.
            while (GameMain.Instance.MainCamera.IsFadeProc())
                yield return null;

            while (GameMain.Instance.CharacterMgr.IsBusy())
                yield return null;

            // load_end runs after both waits and before the fade in is requested.
            if (load_end != null)
                load_end();

            // The coroutine ends as soon as FadeIn is requested and does not wait for it, so
            // fadein_end runs after the coroutine has finished.
            GameMain.Instance.MainCamera.FadeIn(fade_in, false, delegate ()
            {
                if (fadein_end != null)
                    fadein_end();
            }
            , true, true);
        }

        /// <summary>
        /// Animationを監視して、終了を知らせるコルーチン
        /// </summary>
        public static IEnumerator AnimWait(Animator animator, Action anim_end, bool reverse_play = false,int layer_no = 0)
        {
            // The first yield lets the animator enter the new state before normalizedTime is read.
            // Forward play waits for 1 or more; reverse play waits for 0 or less.
            yield return null;
            // layer_no selects which Animator layer's current state is read each frame. For
            // example, a forward state at normalizedTime 0.6 keeps waiting, and anim_end runs on
            // the first frame it reads 1 or more.
            while ((!reverse_play && animator.GetCurrentAnimatorStateInfo(layer_no).normalizedTime < 1f) || (reverse_play && animator.GetCurrentAnimatorStateInfo(layer_no).normalizedTime > 0f))
            {
                yield return null;
            }
            if(anim_end != null)
                anim_end();
        }

        /// <summary>
        /// Converts elapsed time to a rate and delegates. current_time 0.25 with total_time 0.5
        /// gives rate 0.5, which returns sin 45°, about 0.707, or about 0.293 when reversed.
        /// </summary>
        public static float SinRate01(float current_time, float total_time, bool is_reverse = false, bool allow_timeover = false)
        {
            // The rate is clamped to 0..1 unless allow_timeover is set.
            var rate = allow_timeover ? (current_time / total_time) : Mathf.Clamp01(current_time / total_time);
            return SinRate01(rate, is_reverse);
        }

        /// <summary>
        /// 0～1までが0度から90℃を返してくれる。is reverse->90度から0度
        /// </summary>
        public static float SinRate01(float rate, bool is_reverse = false)
        {
            // Maps rate 0..1 onto 0..90 degrees, so the curve rises fast and flattens toward 1.
            // The reverse branch is 1 minus the same sine, running from 1 down to 0 and falling
            // fastest near the end. An unclamped rate of 2 reaches 180 degrees and gives 0.
            if (!is_reverse)
                return Mathf.Sin(rate * 90f * Mathf.Deg2Rad);
            else
                return 1f - Mathf.Sin(rate * 90f * Mathf.Deg2Rad);
        }

        /// <summary>
        /// 0～1までが0度から180℃を返してくれる。
        /// reverse onceなら一個だけ0から0,絶対値になるから0から1,
        /// reverse なら反転なので１から-1 absならプラスなので
        /// </summary>
        public static float CosRate11(float current_time, float total_time, bool is_abs = false, bool is_reverse = false, bool allow_timeover = false)
        {
            // Maps rate 0..1 onto 0..180 degrees of cosine, so the plain result runs from 1
            // through 0 to -1. Rate 0.25 gives about 0.707, which becomes -0.707 reversed.
            var rate = allow_timeover ? (current_time / total_time) : Mathf.Clamp01(current_time / total_time);

            // The absolute value folds the curve into 1, then 0, then 1, and the reverse case
            // gives 0, then 1, then 0. Rate 0.5 returns 0, or 1 when reversed.
            if (is_abs)
            {
                if (is_reverse)
                    return 1f - Mathf.Abs(Mathf.Cos(rate * 180f * Mathf.Deg2Rad));
                else
                    return Mathf.Abs(Mathf.Cos(rate * 180f * Mathf.Deg2Rad));
            }
            else
            {
                // The reverse without abs only negates the cosine, so it runs from -1 up to 1.
                if (is_reverse)
                    return -Mathf.Cos(rate * 180f * Mathf.Deg2Rad);
                else
                    return Mathf.Cos(rate * 180f * Mathf.Deg2Rad);
            }
        }

        /// <summary>
        /// y軸無視の距離をはかるぞー
        /// </summary>
        public static float DistanceIgnoreY(Vector3 a, Vector3 b)
        {
            // The arguments are struct copies, so the caller's vectors are not changed.
            a.y = b.y = 0f;
            // For example, (0,5,0) and (3,0,4) are 5 apart, because only x and z count.
            return Vector3.Distance(a, b);
        }

        /// <summary>
        /// y軸の値を無視するベクトルを返すぞー
        /// </summary>
        public static Vector3 VectorIgnoreY(Vector3 from, Vector3 to)
        {
            // The result is the flattened offset from from to to, and it is not normalized:
            // (1,2,1) to (4,9,5) gives (3,0,4).
            from.y = to.y = 0f;
            return to - from;
        }

        /// <summary>
        /// 指定した角度からベクトルを返す
        /// </summary>
        public static Vector2 AngleDirection(float angle)
        {
            // Angle is in degrees, counterclockwise from +x. Example: 0 gives (1,0) and 90 gives
            // (0,1).
            var ret = Vector2.zero;
            ret.x = Mathf.Cos(angle * Mathf.Deg2Rad);
            ret.y = Mathf.Sin(angle * Mathf.Deg2Rad);
            return ret;
        }

        /// <summary>
        /// CSVを読み込むー
        /// </summary>
        public static void CsvRead(string file_name,Action<ixtador.CsvReader,int,int> read_callback,int first_x = 0,int first_y = 1, Action not_exist_call = null)
        {
            // The check looks for ".csv" anywhere in the name, so "items" becomes "items.csv"
            // while a name holding ".csv" elsewhere gets nothing added.
            if (file_name.IndexOf(".csv") < 0)
                file_name += ".csv";

            // When the file is missing and not_exist_call is given, that call replaces reading and
            // the method returns. Without it, the missing name is reported through NDebug.Assert.
            if (!GameUty.FileSystem.IsExistentFile(file_name))
            {
                if (not_exist_call != null)
                {
                    not_exist_call();
                    return;
                }
                NDebug.Assert("表がありません。" + file_name, false);
            }

            // The using blocks dispose the reader and the file even if read_callback throws.
            using (AFileBase afile = GameUty.FileSystem.FileOpen(file_name))
            {
                using (var reader = new ixtador.CsvReader())
                {
                    bool ok = reader.Open(afile);
                    NDebug.Assert(ok, file_name + "\nopen failed.");

                    // Rows start at first_y, so row 0 is skipped by default. A row whose column 0
                    // cell is empty is skipped whole, even if its later cells hold data.
                    for (int y = first_y; y < reader.max_cell_y; y++)
                    {
                        if (!reader.IsCellToExistData(0, y))
                        {
                            continue;
                        }
                        // In each kept row, every non-empty cell from first_x on gets one
                        // callback. A row of A, empty, C with first_x 0 calls back at x 0 and x 2.
                        for (int x = first_x; x < reader.max_cell_x; x++)
                        {
                            if (!reader.IsCellToExistData(x, y))
                            {
                                continue;
                            }
                            if (read_callback != null)
                                read_callback(reader, x, y);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// CSVを読み込むー yだけ
        /// </summary>
        public static void CsvReadY(string file_name, Action<ixtador.CsvReader, int> read_callback, int first_y = 1, Action not_exist_call = null)
        {
            if (file_name.IndexOf(".csv") < 0)
                file_name += ".csv";

            if (!GameUty.FileSystem.IsExistentFile(file_name))
            {
                if (not_exist_call != null)
                {
                    not_exist_call();
                    return;
                }
                NDebug.Assert("表がありません。" + file_name, false);
            }

            using (AFileBase afile = GameUty.FileSystem.FileOpen(file_name))
            {
                using (var reader = new ixtador.CsvReader())
                {
                    bool ok = reader.Open(afile);
                    NDebug.Assert(ok, file_name + "\nopen failed.");

                    // One callback per row that has data in column 0. The callback reads that
                    // row's cells itself through the reader.
                    for (int y = first_y; y < reader.max_cell_y; y++)
                    {
                        if (!reader.IsCellToExistData(0, y))
                        {
                            continue;
                        }
                        if (read_callback != null)
                            read_callback(reader, y);
                    }
                }
            }
        }

        /// <summary>
        /// Opens the file and hands the whole reader to the callback, with no row or cell
        /// filtering.
        /// </summary>
        public static void CsvReadAll(string file_name, Action<ixtador.CsvReader> read_callback,Action not_exist_call = null)
        {
            if (file_name.IndexOf(".csv") < 0)
                file_name += ".csv";

            if (!GameUty.FileSystem.IsExistentFile(file_name))
            {
                if (not_exist_call != null)
                {
                    not_exist_call();
                    return;
                }
                NDebug.Assert("表がありません。" + file_name, false);
            }

            using (AFileBase afile = GameUty.FileSystem.FileOpen(file_name))
            {
                using (var reader = new ixtador.CsvReader())
                {
                    bool ok = reader.Open(afile);
                    NDebug.Assert(ok, file_name + "\nopen failed.");

                    // The reader is disposed when the callback returns, so the callback must
                    // finish all reading there and keep no reference to it.
                    if (read_callback != null)
                        read_callback(reader);
                }
            }
        }

        //デバッグ用
        public static void DrawAxis(Vector3 pos, Quaternion rot, Color x_color, Color y_color, Color z_color, float line_length = 0.0625f)
        {
            // Each line starts at pos and runs line_length world units along the axis rotated by
            // rot. Debug.DrawLine shows it for one frame, so this must be called every frame to
            // stay visible.
            Debug.DrawLine(pos, pos + rot * Vector3.right * line_length, x_color);
            Debug.DrawLine(pos, pos + rot * Vector3.up * line_length, y_color);
            Debug.DrawLine(pos, pos + rot * Vector3.forward * line_length, z_color);
        }

        /// <summary>
        /// Uses the usual red, green and blue for x, y and z.
        /// </summary>
        public static void DrawAxis(Vector3 pos, Quaternion rot, float line_length = 0.0625f)
        {
            EvretecUtility.DrawAxis(pos, rot, Color.red, Color.green, Color.blue, line_length);
        }

        /// <summary>
        /// Uses the transform's world position and rotation, so its scale does not change the line
        /// length.
        /// </summary>
        public static void DrawObjAxis(Transform obj_trans, Color x_color, Color y_color, Color z_color, float line_length = 0.0625f)
        {
            EvretecUtility.DrawAxis(obj_trans.position, obj_trans.rotation, x_color, y_color, z_color, line_length);
        }

        /// <summary>
        /// ray_length is passed on as the line length.
        /// </summary>
        public static void DrawObjAxis(Transform obj_trans, float ray_length = 0.0625f)
        {
            EvretecUtility.DrawObjAxis(obj_trans, Color.red, Color.green, Color.blue, ray_length);
        }

        //ベジエ曲線で2点間をエレガントに補間
        public static Vector3 Bezier(Vector3 p0, Vector3 p1, Vector3 c, float t)
        {
            // A quadratic Bezier built from nested lerps. It passes through p0 at t 0 and p1 at t
            // 1 and is only pulled toward c. With p0 (0,0,0), c (1,2,0), p1 (2,0,0) and t 0.5, the
            // lerps give (0.5,1,0) and (1.5,1,0), and the result is (1,1,0). Vector3.Lerp clamps
            // t, so values outside 0..1 stay at the ends.
            Vector3 p0c = Vector3.Lerp(p0, c, t);
            Vector3 cp1 = Vector3.Lerp(c, p1, t);
            return Vector3.Lerp(p0c, cp1, t);
        }

        /// <summary>
        /// p0:ベクトル始点 p1:ベクトル終点 v0:0における速度 v1:1における速度 t:時刻
        /// </summary>
        public static Vector3 Hermite(Vector3 p0, Vector3 p1, Vector3 v0, Vector3 v1, float t)
        {
            // Cubic Hermite coefficients, so the result is a·t³ + b·t² + v0·t + p0. At t 0 this is
            // p0, and at t 1 the sum a + b + v0 + p0 reduces to p1. t is not clamped here.
            Vector3 a = 2 * p0 + (-2) * p1 + v0 + v1;
            Vector3 b = -3 * p0 + 3 * p1 + (-2) * v0 - v1;

            float tt = t * t;
            float ttt = tt * t;
            return a * ttt + b * tt + v0 * t + p0;
        }

        //カトマルロム曲線
        public static Vector3 Catmul(List<Vector3> point_list, float t)
        {
            // An empty list gives the zero vector, and a single point is returned for any t.
            if (point_list.Count == 0)
                return Vector3.zero;
            if (point_list.Count == 1)
                return point_list[0];

            //経路の全長を1とした場合の位置　曲線の長さに依存したtで求めることができる
            float f = (point_list.Count - 1) * t;

            //インデックス値
            int currentIndex = Mathf.FloorToInt(f);

            //個々の差
            float localt = f - currentIndex;

            //はみ出たらクランプ
            if (currentIndex >= point_list.Count - 1)
            {
                // t of 1 or more lands on the last segment with localt 1, which returns the last
                // point. With 4 points and t 1, f is 3, the index becomes 2 and the result is
                // point 3. For t 0.5, f is 1.5, so the segment runs from point 1 to point 2 at
                // localt 0.5.
                currentIndex = point_list.Count - 2;
                localt = 1f;
            }

            Vector3 p0, p1, v0, v1;
            p0 = point_list[currentIndex];
            p1 = point_list[currentIndex + 1];

            //始点の速度を決定 0番は0ベクトル
            v0 = Vector3.zero;
            // Inner points use half the span between their neighbours. The first and last points
            // use the segment's own difference.
            if (currentIndex > 0)
            {
                // For points (0,0,0), (1,0,0), (3,0,0) and (4,0,0) on segment 1, v0 is half of
                // (3,0,0) minus (0,0,0), which is (1.5,0,0).
                v0 = 0.5f * (point_list[currentIndex + 1] - point_list[currentIndex - 1]);
            }
            else
                v0 = (point_list[currentIndex + 1] - point_list[currentIndex]);

            //終点の速度を決定 最後はやはり0ベクトル
            v1 = Vector3.zero;
            // A point after p1 exists only when the index is below Count - 2. In the same example,
            // v1 is half of (4,0,0) minus (1,0,0), which is (1.5,0,0).
            if (currentIndex < point_list.Count - 2)
            {
                v1 = 0.5f * (point_list[currentIndex + 2] - point_list[currentIndex]);
            }
            else
                v1 = (point_list[currentIndex + 1] - point_list[currentIndex]);

            return Hermite(p0, p1, v0, v1, localt);
        }

        /// <summary>
        /// 再配置
        /// </summary>
        public static void Reposition(this UnityEngine.UI.LayoutGroup target)
        {
            // Applies the group's layout to its children at once instead of waiting for a layout
            // rebuild, horizontal first and then vertical, the order Unity's layout system uses.
            // Only the Set steps run, so they use the layout input the group last calculated.
            target.SetLayoutHorizontal();
            target.SetLayoutVertical();
        }
        /// <summary>
        /// colour のアルファ値だけ変更
        /// </summary>
        public static Color SetAlpha(Color target, float alpha)
        {
            // Color is a struct, so only the copy's alpha changes and the caller's color is
            // untouched.
            Color ret = target;
            ret.a = alpha;
            return ret;
        }
        /// <summary>
        /// Vector3に代入するだけ
        /// </summary>
        public static Vector3 Vec3Parse(string str, char split_ch = ',')
        {
            // Needs at least three parts. float.Parse throws on malformed text.
            var val = str.Split(split_ch);
            Vector3 ret = Vector3.zero;
            // "1,2.5,3" gives (1,2.5,3). Parts after the third are ignored, so "1,2,3,4" gives the
            // same vector as "1,2,3".
            ret.x = float.Parse(val[0]);
            ret.y = float.Parse(val[1]);
            ret.z = float.Parse(val[2]);
            return ret;
        }
        /// <summary>
        /// ゲームオブジェクトから子オブジェクトを取得する
        /// </summary>
        public static T GetChildObject<T>(GameObject gameObject, string path)
        {
            // A missing object or component asserts and logs, and a missing component returns the
            // type's default value.
            var obj = UTY.GetChildObject(gameObject, path, false);
            // A failed lookup is reported through NDebug.Assert and Debug.LogError, using the
            // parent object's name and the path.
            if (obj == null)
            {
                string assert_str = gameObject.name + "/" + path + "が見つかりませんでした";
                NDebug.Assert(assert_str, false);
                Debug.LogError(assert_str);
            }

            var component = obj.GetComponent<T>();
            // A missing component is reported the same way, with the requested type's name added.
            if (component == null)
            {
                string assert_str = gameObject.name + "/" + path + "に、\n" + typeof(T) + "のコンポーネントがありませんでした";
                NDebug.Assert(assert_str, false);
                Debug.LogError(assert_str);
            }
            return component;
        }

        /// <summary>
        /// 座標系を考慮してQuaternionを渡してくれるぞ
        /// </summary>
        public static Quaternion InverseTransformRot(Transform from, Transform target)
        {
            // Reparents target temporarily while keeping its world pose, reads its rotation
            // relative to from, then restores the original parent.
            var parent = target.parent;
            // The result equals the inverse of from's rotation times target's rotation. If from is
            // turned 90° about y and target has identity world rotation, the result is -90° about
            // y. SetParent also moves target to the end of its original parent's child list.
            Quaternion ret = Quaternion.identity;
            target.SetParent(from, true);
            ret = target.localRotation;
            target.SetParent(parent, true);
            return ret;
        }

        /// <summary>
        /// 指定したタイプのモーションが終わったら呼び出しておくれ～
        /// </summary>
        public static IEnumerator MotionWait(Maid maid, string motion_name, Action end_action)
        {
            // The motion counts as ended when normalizedTime drops below the previous frame's
            // value, which happens when it wraps. If the motion is never found, this never ends.
            float last_time = -1f;
            while (true)
            {
                bool motion_end = false;
                // Searches the maid's animation states by name every frame and stops at the first
                // match.
                foreach (AnimationState state in maid.body0.GetAnimation())
                {
                    if (state.name == motion_name)
                    {
                        // last_time starts at -1, so the first frame can never end the wait.
                        // Readings of 0.8 and then 0.05 end it, because 0.05 is below 0.8.
                        motion_end = (state.normalizedTime < last_time);
                        last_time = state.normalizedTime;
                        break;
                    }
                }
                if (motion_end)
                    break;

                yield return null;
            }

            if (end_action != null)
                end_action();
        }

        /// <summary>
        /// 1,0,0 等いじるのが面倒だったためEnumに変換
        /// </summary>
        public static Vector3 Vec3TypeToVector3(Vec3Type type)
        {
            // Any value other than the three listed cases returns the zero vector.
            var ret = Vector3.zero;
            switch (type)
            {
                case Vec3Type.x:
                    ret = Vector3.right;
                    break;
                case Vec3Type.y:
                    ret = Vector3.up;
                    break;
                case Vec3Type.z:
                    ret = Vector3.forward;
                    break;
            }
            return ret;
        }


        /// <summary>
        /// Returns true when any local axis differs by more than border degrees. The dot product is
        /// clamped to guard against rounding outside -1..1.
        /// </summary>
        public static bool RotDiffCheck(Quaternion from, Quaternion to, float border = 10f)
        {
            // Rotates each unit axis by both rotations and compares the resulting directions. With
            // border 10, cos 10° is about 0.985, and a 15° turn about y gives an x-axis dot of
            // about 0.966, so the result is true even though the y axis is unchanged.
            Func<Vec3Type, bool> Check = (Vec3Type vec) =>
            {
                float dot = Vector3.Dot(from * Vec3TypeToVector3(vec), to * Vec3TypeToVector3(vec));

                dot = Mathf.Clamp(dot, -1, 1);
                return dot < Mathf.Cos(border * Mathf.Deg2Rad);
            };
            return Check(Vec3Type.x) || Check(Vec3Type.y) || Check(Vec3Type.z);
        }

        public static Vector3 WorldToScreenPoint(Vector3 pos, Camera camera = null)
        {
            // Falls back to Camera.main. The result is clamped to the screen and depth is dropped.
            if (!camera)
                camera = Camera.main;
            pos = camera.WorldToScreenPoint(pos);

            // A point past the right edge, such as x 2100 on a 1920-wide screen, becomes 1920, so
            // off-screen targets pin to the nearest edge.
            pos.x = Mathf.Clamp(pos.x, 0, Screen.width);
            pos.y = Mathf.Clamp(pos.y, 0, Screen.height);
            pos.z = 0;

            return pos;
        }

        /// <summary>
        /// 指定した桁でカットする
        /// </summary>
        /// <param name="val">処理したい数値</param>
        /// <param name="digit">桁数のindex 0-1 1-12 ...</param>
        public static float EnableDigitVal(float val, int digit)
        {
            // Truncates toward negative infinity at the given number of decimals. For 3.14159 with
            // digit 2, the scaled value 314.159 floors to 314, which gives 3.14. For -1.234 with
            // digit 1, -12.34 floors to -13, which gives -1.3.
            int num = Mathf.FloorToInt(val * Mathf.Pow(10f, digit));
            val = num / Mathf.Pow(10f, digit);

            return val;
        }

        /// <summary>
        /// folder_path is joined directly to file_name, so it needs a trailing separator. The file
        /// is written only after save returns. Exceptions are logged, not rethrown.
        /// </summary>
        public static void BinarySave(string file_name, string folder_path, Action<BinaryWriter> save)
        {
            try
            {
                // Creates the whole folder path, including any missing parent folders, before
                // writing.
                if (!Directory.Exists(folder_path))
                {
                    Directory.CreateDirectory(folder_path);
                }
                // Data is built in memory first, so an exception thrown inside save writes nothing
                // and leaves an existing file with its old contents.
                using (var ms = new MemoryStream())
                {
                    // Disposing the BinaryWriter flushes it into ms before ToArray reads it.
                    // MemoryStream.ToArray still works after the stream is closed.
                    using (var bw = new BinaryWriter(ms)) //書き込みファイル準備
                    {
                        save(bw);
                    }
                    // WriteAllBytes replaces any existing file with the same path.
                    File.WriteAllBytes(folder_path + file_name, ms.ToArray());
                }
            }
            catch (System.Exception ex)
            {
                // Only the stack trace is logged, not the exception message.
                Debug.LogErrorFormat("書き込みに失敗しました。エラー箇所:{0}", ex.StackTrace);
            }
        }

        /// <summary>
        /// on_preload runs even when the file is missing. A missing file is only logged and load is
        /// not called.
        /// </summary>
        public static void BinaryLoad(string file_path, Action<BinaryReader> load, Action on_preload = null)
        {
            try
            {
                if (on_preload != null)
                {
                    on_preload();
                }
                if (!File.Exists(file_path))
                {
                    Debug.LogFormat("{0}はありませんでした", file_path);
                    return;
                }
                // The file is opened read-only and read from its start.
                using (FileStream fs = new FileStream(file_path, FileMode.Open, FileAccess.Read))
                {
                    using (BinaryReader br = new BinaryReader(fs))
                    {
                        // The stream is disposed when load returns, so load must finish all its
                        // reading inside this call.
                        load(br);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // As with saving, only the stack trace is logged, and no exception leaves the
                // method.
                Debug.LogErrorFormat("読み込みに失敗しました。エラー箇所:{0}", ex.StackTrace);
            }

        }
    }
