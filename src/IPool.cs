/// <summary>
/// A pool of reusable objects: Get hands one out, Return takes it back for the next Get.
/// </summary>
public interface IPool<T> {
	T Get();
	void Return(T _item);
}
