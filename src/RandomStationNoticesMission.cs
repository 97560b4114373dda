/*
 * Posts random station notices at random intervals. UpdateMission adds frame time to a timer, and
 * SlowUpdate posts a notice once the timer passes a delay drawn between minDelay and maxDelay.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Mission", menuName = "Missions/Notice Mission")]
public class RandomStationNoticesMission : MissionGraph {
    [System.Serializable]
    public class NoticeEntry {
        public string id;
        [TextArea(2, 4)]
        public string text;
    };

    public List<NoticeEntry> notices;

    public float minDelay = 30;
    public float maxDelay = 600;

    float delay;

    [System.NonSerialized]
    float timer;

    public override void Activate() {
        base.Activate();
        timer = 0;
        delay = Random.Range(minDelay, maxDelay);
    }

    public override void UpdateMission() {
        base.UpdateMission();
        timer += Time.deltaTime;
    }

    public override void SlowUpdate() 
    {
        base.SlowUpdate();
        if (timer > delay) {
            ShowNotice();
        }
    }

    private void ShowNotice() 
    {
        if (notices.Count > 0) {
            // The integer Random.Range excludes its upper bound, so any index in the list can be
            // picked. A notice whose flag is already set is skipped, yet the timer still resets,
            // so that round posts nothing.
            var notice = notices[Random.Range(0, notices.Count)];
            if (!GetFlag(notice.id)) {
                LogManager.AddStationNews(notice.text);
                SetFlag(notice.id);
            }
        }
        timer = 0;
        delay = Random.Range(minDelay, maxDelay);

    }
}
