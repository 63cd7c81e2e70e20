"""The lab's predictor, run by Methods.Cmd:

    python learning.py action operation code weight meter count

action 1, operation 1.1: learns from dataset.csv beside this file (a weight column, then one
pressure column per distance, one row per weight) and keeps the network of that code beside it.
action 1, operation 1.2: prints the pressures that the network of that code predicts for the
weight, one per distance column in column order, as {PRES:[p1:p2:...]:PRES}.
A failure prints a message and no block.
"""
import csv
import math
import os
import pickle
import sys

HERE = os.path.dirname(os.path.abspath(__file__))


def number(text):
    # The program may write decimal commas.
    return float(text.replace(",", "."))


def model_file(code):
    return os.path.join(HERE, "model_" + code + ".pkl")


def scale(values):
    mean = sum(values) / len(values)
    deviation = math.sqrt(sum((v - mean) ** 2 for v in values) / len(values)) or 1.0
    return mean, deviation


def learn(code):
    from sklearn.neural_network import MLPRegressor

    with open(os.path.join(HERE, "dataset.csv"), newline="") as f:
        rows = [row for row in csv.reader(f) if row]
    columns, rows = rows[0][1:], rows[1:]
    # Pressure falls as a power of weight and distance, so the network learns their logarithms.
    x = [math.log(number(row[0])) for row in rows]
    y = [[math.log(number(value)) for value in row[1:]] for row in rows]
    x_scale = scale(x)
    y_scale = [scale([row[i] for row in y]) for i in range(len(columns))]

    network = MLPRegressor(hidden_layer_sizes=(16,), solver="lbfgs", max_iter=5000, random_state=0)
    network.fit([[(v - x_scale[0]) / x_scale[1]] for v in x],
                [[(row[i] - y_scale[i][0]) / y_scale[i][1] for i in range(len(columns))] for row in y])

    with open(model_file(code), "wb") as f:
        pickle.dump({"network": network, "x": x_scale, "y": y_scale, "columns": columns}, f)
    print("Learned code %s: %d weights, distance columns %s." % (code, len(rows), " ".join(columns)))


def predict(code, weight, count):
    if not os.path.exists(model_file(code)):
        print("No trained network for code %s." % code)
        return
    with open(model_file(code), "rb") as f:
        model = pickle.load(f)
    if count != len(model["columns"]):
        print("The network of code %s has %d distance columns, not %d." % (code, len(model["columns"]), count))
        return
    x = (math.log(weight) - model["x"][0]) / model["x"][1]
    y = model["network"].predict([[x]])[0]
    if len(model["columns"]) == 1:
        y = [y]
    pressures = [math.exp(v * s[1] + s[0]) for v, s in zip(y, model["y"])]
    print("{PRES:[" + ":".join("%.10g" % p for p in pressures) + "]:PRES}")


def main(args):
    try:
        action, operation, code, weight, meter, count = args
        if action == "1" and operation == "1.1":
            learn(code)
        elif action == "1" and operation == "1.2":
            predict(code, number(weight), int(count))
        else:
            print("Unknown action %s operation %s." % (action, operation))
    except Exception as ex:
        print("Error: %s" % ex)


if __name__ == "__main__":
    main(sys.argv[1:])
