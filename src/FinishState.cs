public enum FinishState {
	None, Win, Disconnected, Lose //Не переупорядочивать, т.к. возможно сравнение на больше-меньше
}
