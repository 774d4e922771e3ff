using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//Action.Invoke는 특정 초가 지난 뒤 실행시키는 코드가 없다. 이를 위한 클래스
public static class DelayedActionAttatcher {
    /// <summary>
    /// Adds a new DelayedAction component on every call, which stays on the object afterwards. If
    /// the object is destroyed or deactivated first, the action never runs.
    /// </summary>
    public static void Invoke(this GameObject gameObject, System.Action action, float time) {
        //GameObject에 DelayedAction 컴포넌트를 부착시킨다.
        DelayedAction delAction = gameObject.AddComponent<DelayedAction>();
        delAction.time = time;
        //delAction에서 해야할 일은 action이다.
        delAction.todo = action;
        //delAction의 StartCoroutine 함수는 Action을 실행시킨다
        delAction.StartCoroutine("DelayedAct");
    }
}

public class DelayedAction : MonoBehaviour {
    public float time;
    public System.Action todo;

    private IEnumerator DelayedAct() {
        yield return new WaitForSeconds(time);
        todo.Invoke();
    }
}
