using System;

namespace PriveLio.Promotion
{
    public class AdManagerCallbackListener
    {
        public Action<bool> OnAdLoad;
        /// <summary>
        /// for tracking.
        /// isClosedByUser 가 구분되지 않아 true 조건을 선택해 호출
        /// 또한 show 조건이기 때문에 유저에 의해 취소된 경우에도 호출이 됨
        /// show 에 대한 정확도는 80%~90%
        /// 다른 원인들로 인해 호출 될 수 있는 경우가 존재하는 듯 (아래 조건)
        /// [1] : 리워드 광고의 경우 광고 plugin 을 통해 show 한 경우와 엔진단 자체적으로만 show 시킨 현황 구분하기 어려움
        /// </summary>
        /// <remarks>
        /// 최초 사용 시엔 OnAdLoad Pair 로 사용될 것으로 예상했으나 정확도가 너무 낮아 광고 plugin 자체에서는 잘 사용되지 않음
        /// AppLovin 의 경우 OnShown 이전에 광고 click 발생하는 등 문제가 있음
        /// </remarks>
        public Action OnAdShown;
        public Action<bool> OnAdClosed; // close 된 시점에 click 여부 (closedByUser : user click exit button)
        public Action<bool> OnRewarded; // close 된 시점에 click 여부. show() 가 실행되고 false 로 OnRewarded 가 호출되면 광고가 없다는 뜻으로 해당 광고에 대한 점검이 필요 (by AdManager.CheckMediation())
    }
}
