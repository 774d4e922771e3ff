using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Head is Active
public class ItemSlot<T> : Queue<T> where T : Item {
    protected int? maxCapacity = null;
    public ItemSlot () {
        this.maxCapacity = null;
    }

    public ItemSlot (int number) {
        this.maxCapacity = number;
    }

    public int MaxCapacity { get { return maxCapacity ?? 0; } }

    public List<T> SetCapacity(int c)
    {
        var answer = new List<T>();
        for (int i = this.Count; i > c; i--) {
            ReverseCirculate();
            answer.Add(base.Dequeue());
        }
        maxCapacity = c;
        return answer;
    }

    public T AddItem (T newElement) {
        if (this.Count == (maxCapacity ?? -1)) // return head
        {
            T result = base.Dequeue ();
            base.Enqueue (newElement);
            ReverseCirculate ();
            return result;

        }
        else {
            base.Enqueue (newElement);
            return null;
        }
    }

    public void Circulate () {
        if (Count == 0) return;

        var temp = Dequeue ();
        Enqueue (temp);
    }

    public void ReverseCirculate () {
        for (int i = 1; i < Count; i++) {
            Circulate ();
        }
    }

    public T Remove (string key) {
        for (int i = 0; i < Count; i++) {
            Circulate ();
            if (Peek ().key == key) return Dequeue ();
        }
        return null;
    }

    public T Remove(Item item)
    {
        for (int i = 0; i < Count; i++)
        {
            Circulate();
            if (Peek() == item) return Dequeue();
        }
        return null;
    }
}
